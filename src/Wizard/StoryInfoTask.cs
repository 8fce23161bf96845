/*
 * Fetches story information for one section, optionally narrowed to one character, from the
 * endpoint matching the story's API type. On success it stores any maintenance card list in the
 * data manager. It then rebuilds the chapter list from data.story_master_list, with one chapter
 * per entry in response order.
 */
using System.Collections.Generic;
using Wizard.Story;

namespace Wizard
{
    /// <summary>
    /// ストーリー情報API
    /// </summary>
    public class StoryInfoTask : BaseTask
    {
        /// <summary>
        /// This field is never assigned, so it holds 0. That value is the chara_id sent when no
        /// section character is given.
        /// </summary>
        private static readonly int CHARA_NONE;

        public class StoryInfoTaskParam : BaseParam
        {
            public int section_id;
            public int chara_id;

            public StoryInfoTaskParam(int sectionId, int? sectionCharaId)
            {
                this.section_id = sectionId;
                // For example, a null sectionCharaId sends chara_id 0, while 3 sends 3.
                this.chara_id = (sectionCharaId != null) ? sectionCharaId.Value : StoryInfoTask.CHARA_NONE;
            }
        }

        public StoryInfoTask(SelectedStoryInfo storyInfo)
        {
            this.type = GetApiType(storyInfo.StoryApiType);
            Params = new StoryInfoTaskParam(storyInfo.SectionId, storyInfo.SectionCharaId);
        }

        /// <summary>
        /// ストーリータイプと通信APIタイプのマッピングを取得
        /// </summary>
        private static ApiType.Type GetApiType(StoryApiType storyType)
        {
            switch (storyType)
            {
                case StoryApiType.MainStory: return ApiType.Type.MainStoryInfo;
                case StoryApiType.LimitedStory: return ApiType.Type.LimitedStoryInfo;
                case StoryApiType.EventStory: return ApiType.Type.EventStoryInfo;
                default: throw new System.NotImplementedException();
            }
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != (int)Result.Success)
            {
                return result;
            }

            // The maintenance card list is optional. When it is absent, this code leaves the data
            // manager's stored ids untouched.
            if (ResponseData["data"].Keys.Contains("maintenance_card_list"))
            {
                GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(ResponseData["data"]["maintenance_card_list"]);
            }

            LitJson.JsonData storyMasterList = ResponseData["data"]["story_master_list"];
            // A new list replaces the old one on every successful call, so chapters from an
            // earlier response never mix with this one.
            Data.StoryInfo.ChapterDataList = new System.Collections.Generic.List<StoryChapterData>();
            for (int i = 0; i < storyMasterList.Count; i++)
            {
                StoryChapterData chapterData = new StoryChapterData(storyMasterList[i]);
                Data.StoryInfo.ChapterDataList.Add(chapterData);
            }

            return result;
        }
    }
}
