using LitJson;

/// <summary>
/// The colosseum of the home answer (arena_info.colosseum); ArenaColosseum reads it.
/// </summary>
public partial class ArenaData
{
	public ArenaColosseum ColosseumData { get; set; } = new ArenaColosseum();

	partial void ReadColosseum(JsonData arenaInfo)
	{
		JsonData colosseum;
		if (arenaInfo.TryGetValue("colosseum", out colosseum) && colosseum != null && colosseum.IsObject)
		{
			ColosseumData = new ArenaColosseum(colosseum);
		}
	}
}
