using Wizard.Story;

namespace Wizard
{
    /// <summary>
    /// ストーリー終了API: reports the end of one chapter (its story id) and fills
    /// Data.StoryFinish with the rewards of the answer; the held goods counts follow its reward_list.
    /// </summary>
    public class StoryFinishTask : BaseTask
    {
        public class StoryFinishTaskParam : BaseParam
        {
            public int story_id;
            public int is_finish;
            public int is_another_ending;
            public string unlock_chapter_id;

            public StoryFinishTaskParam(int storyId)
            {
                this.story_id = storyId;
                this.unlock_chapter_id = string.Empty;
            }
        }

        private readonly StoryFinishTaskParam _param;

        public StoryFinishTask(SelectedStoryInfo storyInfo)
        {
            this.type = GetApiType(storyInfo.StoryApiType);
            _param = new StoryFinishTaskParam(storyInfo.StoryId);
            Params = _param;
        }

        /// <summary>
        /// A chapter without a battle: whether it was cleared, whether the other ending was
        /// chosen, and the chapter that choice unlocks (empty for none). Flags go as 1 or 0.
        /// </summary>
        public void SetParameterNoBattle(bool isFinish, bool isSelectedAnotherEnding, string chosenUnlockChapterId)
        {
            _param.is_finish = isFinish ? 1 : 0;
            _param.is_another_ending = isSelectedAnotherEnding ? 1 : 0;
            _param.unlock_chapter_id = chosenUnlockChapterId ?? string.Empty;
        }

        /// <summary>
        /// ストーリータイプと通信APIタイプのマッピングを取得
        /// </summary>
        private static ApiType.Type GetApiType(StoryApiType storyType)
        {
            switch (storyType)
            {
                case StoryApiType.MainStory: return ApiType.Type.MainStoryFinish;
                case StoryApiType.LimitedStory: return ApiType.Type.LimitedStoryFinish;
                case StoryApiType.EventStory: return ApiType.Type.EventStoryFinish;
                default: throw new System.ArgumentException("no finish API for story type " + storyType);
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

            LitJson.JsonData data = ResponseData["data"];
            Data.StoryFinish.data = data != null && data.IsObject ? new StoryFinishDetail(data) : new StoryFinishDetail();
            // Held goods counts follow reward_list, the totals of the goods the answer changed.
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data?.GetValueOrDefault<LitJson.JsonData>("reward_list", null));
            return result;
        }
    }
}
