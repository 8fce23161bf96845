/*
 * Scenario outcome; Failure is zero, so a default value reads as Failure, not None.
 */
namespace Wizard
{
	public enum ScenarioResultType
	{
		Failure,
		Success,
		None
	}
}
