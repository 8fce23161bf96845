/// <summary>
/// Whether a story battle was fought with a pre-built deck since the chapter selection last
/// reset the history; each result of a story battle records it when it is made.
/// </summary>
public partial class StoryNextSceneSelector
{
	private static bool _isUsedPreBuildDeck;

	private readonly bool _isPreBuildDeckBattle = RecordUsingPreBuildDeck();

	public static bool IsUsedPreBuildDeck { get { return _isUsedPreBuildDeck; } }

	public static void ResetHistoryOfUsingPreBuildDeck()
	{
		_isUsedPreBuildDeck = false;
	}

	private static bool RecordUsingPreBuildDeck()
	{
		bool isPreBuildDeck = Wizard.Data.StoryInfo.IsPreBuildDeck;
		if (isPreBuildDeck)
		{
			_isUsedPreBuildDeck = true;
		}
		return isPreBuildDeck;
	}
}
