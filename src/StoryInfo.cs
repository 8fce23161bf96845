using System.Collections.Generic;

/// <summary>
/// フラグをかねて
/// </summary>
public class StoryInfo : HeaderData
{
	/// <summary>
	/// IsFirstFight の値（event_flag:デッキの事前構築）
	/// </summary>
	public bool IsPreBuildDeck { get; set; }
	
	/// <summary>
	/// event_flag：体験デッキはどうなのか
	/// </summary>
	public bool IsTrialDeck { get; set; }


	/// <summary>
	/// ストーリーチュートリアルのバトルをしたことがあるかどうか
	/// </summary>
	public bool IsStoryBattleDone { get; set; }

	public List<StoryChapterData> ChapterDataList { get; set; } = new List<StoryChapterData>();
	
	
	/// <summary>
	/// Returns the first chapter whose ChapterId is ordinally equal, or null when none matches.
	/// </summary>
	public StoryChapterData FindChapterData(string chapterId)
	{
		var ret = ChapterDataList.Find(x => x.ChapterId == chapterId);

		return ret;
	}

}
