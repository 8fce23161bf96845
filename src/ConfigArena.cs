/// <summary>
/// Arena settings as screens compare them: the entry cost kinds of a competition, named as the
/// competition's own EntryCostType values.
/// </summary>
public static class ConfigArena
{
	public static class COST_TYPE
	{
		public const ArenaCompetition.EntryCostType NONE = ArenaCompetition.EntryCostType.NoCost;
	}
}
