/*
 * Colosseum matching request whose endpoint and init flag depend on whether rank matching is
 * active, and whose parse can switch rank matching on.
 */
using LitJson;

namespace Wizard
{
    public class ColosseumDoMatchingTask : DoMatchingBase
    {
        public ColosseumDoMatchingTask()
        {
            if (!Data.ArenaData.ColosseumData.IsRankMatching)
            {
                type = ApiType.Type.ColosseumDoMatching;
            }
            else
            {
                type = ApiType.Type.ColosseumDoMatchingRankMatch;
            }
        }

        public override void SetParameter(int deck_no, int need_init, int log, bool includeCardMasterHash = false)
        {
            // The hash flag is decided from the caller's need_init before rank matching zeroes it.
            // So need_init 1 under rank matching still sends the hash while the init itself goes
            // as 0, and a caller's true is never turned off.
            includeCardMasterHash |= (need_init == 1);
            //ランクマッでは常にinit:0(ローテーション切り替え無し)
            if (Data.ArenaData.ColosseumData.IsRankMatching) { need_init = 0; }
            base.SetParameter(deck_no: deck_no, need_init: need_init, log: log, includeCardMasterHash: includeCardMasterHash);
        }

        protected override int Parse()
        {
            var result = base.Parse();
            if (result != eERRCODE_SUCCESS) { return result; }
            SettingDoMatchingData();

            //RankMatchが含まれている時はランクマッチ扱いにする
            if (Data.DoMatchingDetail.data.matchingState == 3008)
            {
                Data.ArenaData.ColosseumData.IsRankMatching = true;
            }

            return result;
        }
    }
}
