/*
 * Kinds of end point for a scenario skip, with None as zero.
 */
namespace Wizard
{
	public enum ScenarioSkipEndType
	{
		None,
		Last,
		Choices,
		EndMark
	}
}
