using LitJson;

/// <summary>
/// The arena modes as the home answer (arena_info) and the recovery answer (arenaInfo) describe
/// them: two-pick, colosseum, competition and sealed, each kept by its own part of this class
/// (ArenaData.TwoPick.cs, .Colosseum.cs, .Competition.cs, .Sealed.cs) and read from its key.
/// </summary>
public partial class ArenaData
{
	/// <summary>
	/// What an arena entry is paid with, as consume_item_type sends it (numbered as the goods
	/// types: rupies 2, crystals 4, tickets 5; free entry 6).
	/// </summary>
	public enum eARENA_PAY
	{
		None = 0,
		Rupy = 2,
		Crystal = 4,
		Ticket = 5,
		Free = 6,
	}

	public ArenaData()
	{
	}

	public ArenaData(JsonData arenaInfo)
	{
		if (arenaInfo == null || !arenaInfo.IsObject)
		{
			return;
		}
		ReadTwoPick(arenaInfo);
		ReadColosseum(arenaInfo);
		ReadCompetition(arenaInfo);
	}

	/// <summary>
	/// two_pick: the two-pick challenge's costs, format and whether the player is in a run.
	/// </summary>
	partial void ReadTwoPick(JsonData arenaInfo);

	/// <summary>
	/// colosseum: the colosseum's round, rule and the player's entry.
	/// </summary>
	partial void ReadColosseum(JsonData arenaInfo);

	/// <summary>
	/// competition: the competition held now, when the home answer names one.
	/// </summary>
	partial void ReadCompetition(JsonData arenaInfo);
}
