/// <summary>
/// Whether a story battle was fought with a pre-built deck since the chapter selection last
/// reset the history; each result of a story battle records it when it is made.
/// </summary>
public partial class StoryNextSceneSelector
{
	private static bool _isUsedPreBuildDeck;

	public static void ResetHistoryOfUsingPreBuildDeck()
	{
		_isUsedPreBuildDeck = false;
	}
}
