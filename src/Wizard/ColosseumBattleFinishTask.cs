/*
 * Sends a colosseum battle result and stores the parsed outcome in Data.ColosseumBattleFinish,
 * delegating field extraction to BattleFinishResponsProcessing.
 */
namespace Wizard
{
    public class ColosseumBattleFinishTask : FinishTaskBase
    {
        public ColosseumBattleFinishTask()
        {
            if (!Data.ArenaData.ColosseumData.IsRankMatching)
            {
                type = ApiType.Type.ColosseumBattleFinish;
            }
            else
            {
                type = ApiType.Type.ColosseumBattleFinishRankMatch;
            }
            // Cleared at construction so no earlier result is readable while this one is pending.
            Data.ColosseumBattleFinish = null;
        }
        protected override int Parse()
        {
            var res = base.Parse();
            // On an effective error code the stored result stays null as the constructor left it.
            if (IsEffectiveErrorCode(res)) { return res; }
            Data.ColosseumBattleFinish = new ColosseumBattleFinish();
            // Without response data the stored result has no detail attached.
            if (!IsResponseDataExist(ResponseData)) { return res; }

            ColosseumBattleFinishDetail detail = new ColosseumBattleFinishDetail();
            Data.ColosseumBattleFinish.data = detail;
            new BattleFinishResponsProcessing().Processing(ResponseData, detail);

            return res;
        }
    }
}
