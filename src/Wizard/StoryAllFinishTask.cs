/*
 * Reports several stories as finished, or not finished, in one request. The main, limited or event
 * endpoint is chosen from the selected story's API type, and all of its sub-story ids are sent. On
 * success the stored finish detail is reset to an empty object. On failure the error code is first
 * passed to the base recovery-file cleanup.
 */
using Wizard.Story;

namespace Wizard
{
    /// <summary>
    /// ストーリー一括終了API
    /// </summary>
    public class StoryAllFinishTask : BaseTask
    {
        public class StoryFinishTaskParam : BaseParam
        {
            public int[] story_ids;
            public int is_finish;

            public StoryFinishTaskParam(int[] storyIds, bool isFinish)
            {
                this.story_ids = storyIds;
                // The flag is sent as an integer: true becomes 1 and false becomes 0.
                this.is_finish = isFinish ? 1 : 0;
            }
        }

        public StoryAllFinishTask(SelectedStoryInfo storyInfo, bool isFinish)
        {
            this.type = GetApiType(storyInfo.StoryApiType);
            Params = new StoryFinishTaskParam(storyInfo.AllSubStoryIds, isFinish);
        }

        /// <summary>
        /// ストーリータイプと通信APIタイプのマッピングを取得
        /// </summary>
        private static ApiType.Type GetApiType(StoryApiType storyType)
        {
            switch (storyType)
            {
                case StoryApiType.MainStory: return ApiType.Type.MainStoryAllFinish;
                case StoryApiType.LimitedStory: return ApiType.Type.LimitedStoryAllFinish;
                case StoryApiType.EventStory: return ApiType.Type.EventStoryAllFinish;
                // Any other story type throws while the task is being constructed, before anything
                // is sent.
                default: throw new System.NotImplementedException();
            }
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != (int)Result.Success)
            {
                DeleteRecoveryFileIfBattleAlreadyEnded(result);
                return result;
            }

            Data.StoryFinish.data = new StoryFinishDetail();

            return result;
        }
    }
}
