using LitJson;

namespace Wizard
{
	/// <summary>
	/// The event story as a quest button shows it: its section, how many chapters are open of
	/// all, the quest points the next chapter needs (0: no point target) and whether all is read.
	/// </summary>
	public class EventStoryQuestInfo
	{
		public int SectionId { get; private set; }
		public int ChapterTotalNum { get; private set; }
		public int UnlockChapterNum { get; private set; }
		public int NextChapterUnlockPoint { get; private set; }
		public bool IsAllFinish { get; private set; }

		/// <summary>
		/// From {section_id, chapter_total_num, unlock_chapter_num, next_chapter_unlock_point,
		/// is_all_finish}; without is_all_finish the story is finished once every chapter is open
		/// and no point target is left.
		/// </summary>
		public EventStoryQuestInfo(JsonData data)
		{
			SectionId = data.GetValueOrDefault("section_id", 0);
			ChapterTotalNum = data.GetValueOrDefault("chapter_total_num", 0);
			UnlockChapterNum = data.GetValueOrDefault("unlock_chapter_num", 0);
			NextChapterUnlockPoint = data.GetValueOrDefault("next_chapter_unlock_point", 0);
			IsAllFinish = data.GetValueOrDefault("is_all_finish",
				ChapterTotalNum > 0 && UnlockChapterNum >= ChapterTotalNum && NextChapterUnlockPoint == 0);
		}
	}
}
