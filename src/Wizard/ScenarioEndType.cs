/*
 * How a scenario ended: normally, retired, or forced.
 */
namespace Wizard
{
	public enum ScenarioEndType
	{
		Normal,
		Retired,
		Forced
	}
}
