/*
 * Saves the resumable part of a story choice as LitJson data and reads it back. One constructor
 * copies values out of a SelectedStoryInfo, ToJsonData writes them under fixed string keys, and
 * the other constructor parses them again. Null ids are written as -1 and a missing selection list
 * as an empty string, and reading turns these markers back, so the nullable shapes survive a round
 * trip.
 */
using static Wizard.Data;

namespace Wizard.Story
{
    /// <summary>
    /// 保存用の物語情報クラス。
    /// （物語選択情報は SelectedStoryInfo で、JSONデータは StoryRecordManager で管理している）
    /// </summary>
    public class StoryRecoveryData
    {
        /// <summary>
        /// These key strings are the saved format. Each one is read by the JSON constructor without
        /// checking that it exists, so renaming a key makes earlier saved data unreadable.
        /// </summary>
        private static readonly string STORY_ENTRANCE_TYPE_KEY = "story_entrance_type";
        private static readonly string SECTION_ID_KEY = "story_section_id";
        private static readonly string SECTION_CHARA_ID_KEY = "story_section_chara_id";
        private static readonly string CHAPTER_CHARA_ID_KEY = "story_chapter_chara_id";
        private static readonly string CHAPTER_ID_KEY = "story_chapter_id";
        private static readonly string SUBCHAPTER_ID_KEY = "story_subchapter_id";
        private static readonly string IS_PLAY_VOICE_KEY = "story_is_play_voice";
        private static readonly string RELEASED_CHAPTER_NUM_KEY = "story_released_chapter_num";
        private static readonly string REPLAY_CHAPTER_INDEX_KEY = "story_replay_chapter_index";
        private static readonly string UNLOCKED_SELECTIONS_KEY = "story_unlocked_selections";

        public StoryEntranceType StoryEntranceType { get; }

        public int SectionId { get; }
        public int? SectionCharaId { get; }

        /// <summary>
        /// Unlike the section character, the chapter character id is not nullable and has no -1
        /// marker.
        /// </summary>
        public int ChapterCharaId { get; }
        public string ChapterId { get; }
        public int? SubChapterId { get; }

        public bool IsPlayVoice { get; }

        public int ReleasedChapterNum { get; }
        public int? ReplayChapterIndex { get; }
        public string[] UnlockedSelections { get; }

        public StoryRecoveryData(LitJson.JsonData jsonData)
        {
            // The entrance type is stored by its enum name and parsed with Enum.Parse, so data
            // saved before an enum member is renamed no longer parses.
            this.StoryEntranceType = (StoryEntranceType)System.Enum.Parse(
                typeof(StoryEntranceType), jsonData[STORY_ENTRANCE_TYPE_KEY].ToString());

            this.SectionId = jsonData[SECTION_ID_KEY].ToInt();
            // Example: a saved -1 reads as null, while a saved 7 reads as 7.
            this.SectionCharaId = GetNullableValue(
                jsonData[SECTION_CHARA_ID_KEY].ToInt(), SECTION_CHARA_NONE);

            this.ChapterCharaId = jsonData[CHAPTER_CHARA_ID_KEY].ToInt();
            this.ChapterId = jsonData[CHAPTER_ID_KEY].ToString();
            this.SubChapterId = GetNullableValue(
                jsonData[SUBCHAPTER_ID_KEY].ToInt(), SUBCHAPTER_NONE);

            this.IsPlayVoice = jsonData[IS_PLAY_VOICE_KEY].ToBoolean();

            this.ReleasedChapterNum = jsonData[RELEASED_CHAPTER_NUM_KEY].ToInt();
            this.ReplayChapterIndex = GetNullableValue(
                jsonData[REPLAY_CHAPTER_INDEX_KEY].ToInt(), REPLAY_CHAPTER_NONE);
            // An empty saved string stands for no selections and is read back as an empty list,
            // as the chapter selection passed it when the story started (a null list would count
            // as a new clear when the chapters show again).
            var unlockedSelections = jsonData[UNLOCKED_SELECTIONS_KEY].ToString();
            // Selections are split on single spaces to match the join in ToJsonData, so an id must
            // contain no space if it is to read back whole.
            this.UnlockedSelections = unlockedSelections == UNLOCKED_SELECTIONS_NONE
                ? new string[0] : unlockedSelections.Split(' ');
        }

        public StoryRecoveryData(SelectedStoryInfo data)
        {
            this.StoryEntranceType = data.StoryEntranceType;

            this.SectionId = data.SectionId;
            this.SectionCharaId = data.SectionCharaId;

            // .Value throws InvalidOperationException when the info has no chapter character or
            // released chapter count, so SetChapterChara and SetOtherInfo must run before this.
            this.ChapterCharaId = data.ChapterCharaId.Value;
            this.ChapterId = data.ChapterId;
            this.SubChapterId = data.SubChapterId;

            this.IsPlayVoice = data.IsPlayVoice;

            this.ReleasedChapterNum = data.ReleasedChapterNum.Value;
            this.ReplayChapterIndex = data.ReplayChapterIndex;
            // The array reference is shared with the SelectedStoryInfo; the array is not copied.
            this.UnlockedSelections = data.UnlockedSelections;
        }

        public LitJson.JsonData ToJsonData()
        {
            var data = new LitJson.JsonData();

            data[STORY_ENTRANCE_TYPE_KEY] = this.StoryEntranceType.ToString();

            data[SECTION_ID_KEY] = this.SectionId;
            // Example: a null SectionCharaId writes -1, which GetNullableValue turns back into
            // null on load.
            data[SECTION_CHARA_ID_KEY] = this.SectionCharaId.HasValue
                ? this.SectionCharaId.Value : SECTION_CHARA_NONE;

            data[CHAPTER_CHARA_ID_KEY] = this.ChapterCharaId;
            data[CHAPTER_ID_KEY] = this.ChapterId;
            data[SUBCHAPTER_ID_KEY] = this.SubChapterId.HasValue
                ? this.SubChapterId.Value : SUBCHAPTER_NONE;

            data[IS_PLAY_VOICE_KEY] = this.IsPlayVoice;

            data[RELEASED_CHAPTER_NUM_KEY] = this.ReleasedChapterNum;
            data[REPLAY_CHAPTER_INDEX_KEY] = this.ReplayChapterIndex.HasValue
                ? this.ReplayChapterIndex.Value : REPLAY_CHAPTER_NONE;
            // A null list and an empty list both write the empty string, and both read back as an
            // empty array.
            data[UNLOCKED_SELECTIONS_KEY] = this.UnlockedSelections == null
                ? UNLOCKED_SELECTIONS_NONE : string.Join(" ", this.UnlockedSelections);

            return data;
        }

        /// <summary>
        /// Because -1 marks "none", a real id of -1 in these fields would read back as null.
        /// </summary>
        private static readonly int SECTION_CHARA_NONE = -1;
        private static readonly int SUBCHAPTER_NONE = -1;
        private static readonly int REPLAY_CHAPTER_NONE = -1;
        private static string UNLOCKED_SELECTIONS_NONE = "";

        private static int? GetNullableValue(int jsonValue, int invalidValue)
        {
            return (jsonValue == invalidValue) ? null : (int?)jsonValue;
        }
    }
}
