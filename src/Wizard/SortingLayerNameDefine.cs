namespace Wizard
{
	public static class SortingLayerNameDefine
	{
		public static readonly string ScenarioFilter = "Scenario_Filter";
	}
}
