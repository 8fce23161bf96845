using LitJson;

/// <summary>
/// The competition held now. The home task and the competition lobby replace it from their
/// whole answer (new ArenaCompetition(response)); arena_info.competition fills it first.
/// </summary>
public partial class ArenaData
{
	public ArenaCompetition CompetitionData { get; set; } = new ArenaCompetition();

	partial void ReadCompetition(JsonData arenaInfo)
	{
		JsonData competition;
		if (arenaInfo.TryGetValue("competition", out competition) && competition != null && competition.IsObject)
		{
			CompetitionData = new ArenaCompetition(competition);
		}
	}
}
