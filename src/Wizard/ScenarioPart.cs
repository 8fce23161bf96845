/*
 * Which half of a scenario applies; None is the zero value.
 */
namespace Wizard
{
	public enum ScenarioPart
	{
		None,
		FirstHalf,
		SecondHalf
	}
}
