using LitJson;

/// <summary>
/// The two-pick arena of the home answer (arena_info.two_pick).
/// </summary>
public partial class ArenaData
{
	public ArenaTwoPickData TwoPickData { get; private set; } = new ArenaTwoPickData();

	partial void ReadTwoPick(JsonData arenaInfo)
	{
		JsonData twoPick;
		if (arenaInfo.TryGetValue("two_pick", out twoPick))
		{
			TwoPickData = new ArenaTwoPickData(twoPick);
		}
	}
}
