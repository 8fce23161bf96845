/*
 * Reports the end of a practice puzzle battle by sending the puzzle id, retry count and win flag,
 * and stores the result in a fresh Data.PracticePuzzleFinishData. On success it copies class
 * experience and level, reads achievements and passes reward_list on. On failure it hands the code
 * to DeleteRecoveryFileIfBattleAlreadyEnded before returning it.
 */
namespace Wizard
{
    public class PracticePuzzleBattleFinish : BaseTask
    {
        public PracticePuzzleBattleFinish()
        {
            this.type = ApiType.Type.PracticePuzzleBattleFinish;
        }

        public void SetParameter(int puzzleId, int retryCount, bool isWin)
        {
            PracticePuzzleBattleFinishParam param = new PracticePuzzleBattleFinishParam();
            param.puzzle_id = puzzleId;
            param.retry_count = retryCount;
            param.is_win = isWin;

            this.Params = param;
        }

        public class PracticePuzzleBattleFinishParam : BaseParam
        {
            public int puzzle_id;
            public int retry_count;
            public bool is_win;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ReturnCodeDef.Success)
            {
                DeleteRecoveryFileIfBattleAlreadyEnded(result);
                return result;
            }

            // A new finish record is created on every successful parse, so nothing from an earlier
            // battle carries over.
            Data.PracticePuzzleFinishData = new PracticePuzzleFinishData();

            // 一旦クラスキャラ用の経験値を勝利演出用に保存しておく(無いとサーバから来た値で上書きされる)
            Data.PracticePuzzleFinishData._responseData = ResponseData;

            Data.PracticePuzzleFinishData.class_chara_experience = 0;
            Data.PracticePuzzleFinishData.class_chara_level = 0;
            Data.PracticePuzzleFinishData.get_class_chara_experience = this.ResponseData["data"]["get_class_experience"].ToInt();
            Data.PracticePuzzleFinishData.class_chara_experience = this.ResponseData["data"]["class_experience"].ToInt();
            Data.PracticePuzzleFinishData.class_chara_level = this.ResponseData["data"]["class_level"].ToInt();

            var achievedInfoData = ResponseData["data"]["achieved_info"];
            // achieved_info is read only when it is a JSON object. Null or any other JSON type
            // leaves AchievedInfo as it was created.
            if (achievedInfoData.GetJsonType() == LitJson.JsonType.Object)
            {
                Data.PracticePuzzleFinishData.AchievedInfo.Read(achievedInfoData);
            }
            
            // Reward counts go to PlayerStaticData only after the finish data has been filled.
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(this.ResponseData["data"]["reward_list"]);
            
            return result;
        }
    }
}
