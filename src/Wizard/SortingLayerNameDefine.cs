/*
 * Holds one sorting-layer name as a static readonly string.
 */
namespace Wizard
{
	public static partial class SortingLayerNameDefine
	{
		public static readonly string ScenarioFilter = "Scenario_Filter";
	}
}
