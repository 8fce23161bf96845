/*
 * Requests detailed story section data and, on success, passes the whole data object to the story
 * world data manager. The endpoint is chosen from the entrance type, which also has an all-stories
 * variant alongside main, limited and event.
 */
using Wizard.Story;

namespace Wizard
{
    /// <summary>
    /// ストーリー詳細情報API
    /// </summary>
    public class StorySectionTask : BaseTask
    {
        public class StorySectionTaskParam : BaseParam
        {
            public bool is_disp_first_tips;

            public StorySectionTaskParam()
            {
            }
        }

        public StorySectionTask(SelectedStoryInfo storyInfo)
        {
            // The constructor sets only the API type; the request parameters come from
            // SetParameter.
            this.type = GetApiType(storyInfo.StoryEntranceType);
        }

        /// <summary>
        /// ストーリータイプと通信APIタイプのマッピングを取得
        /// </summary>
        private static ApiType.Type GetApiType(StoryEntranceType storyType)
        {
            switch (storyType)
            {
                case StoryEntranceType.AllStory: return ApiType.Type.AllStorySection;
                case StoryEntranceType.MainStory: return ApiType.Type.MainStorySection;
                case StoryEntranceType.LimitedStory: return ApiType.Type.LimitedStorySection;
                case StoryEntranceType.EventStory: return ApiType.Type.EventStorySection;
                // Any other entrance type throws while the task is being constructed.
                default: throw new System.NotImplementedException();
            }
        }

        public void SetParameter(bool isDispFirstTips)
        {
            StorySectionTaskParam param = new StorySectionTaskParam();

            param.is_disp_first_tips = isDispFirstTips;

            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != (int)Result.Success)
            {
                return result;
            }

            Data.StoryWorldDataManager.SetData(ResponseData["data"]);

            return result;
        }
    }
}
