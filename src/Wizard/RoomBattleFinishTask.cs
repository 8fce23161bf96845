/*
 * Reports a finished room battle to the convention, gathering or open-room API. On a usable reply,
 * Parse stores a fresh RoomMatchFinishDetail in Data.RoomMatchFinish and lets
 * BattleFinishResponsProcessing fill it.
 */
using Cute;
// using Wizard.ToolBox; (no such namespace; nothing here used it)

namespace Wizard
{
    /// <summary> [Request] OpenRoomBattleFinishTask </summary>
    public class RoomBattleFinishTask : FinishTaskBase
    {
        /// <summary> コンストラクタ </summary>
        public RoomBattleFinishTask(bool isConvention, bool isGathering)
        {
            if (isConvention)
            {
                type = ApiType.Type.EventRoomMatchFinish;
            }
            else if (isGathering)
            {
                type = ApiType.Type.GatheringRoomBattleFinish;
            }
            else
            {
                this.type = ApiType.Type.OpenRoomMatchFinish;
            }
        }

        /// <summary> データを解析 </summary>
        protected override int Parse()
        {
            int ret = base.Parse();
            // An error code that IsEffectiveErrorCode accepts, or a reply with no data, ends
            // parsing before the stored finish detail is touched.
            if (IsEffectiveErrorCode(ret))
            {
                return ret;
            }
            if (!IsResponseDataExist(ResponseData))
            {
                return ret;
            }

            Data.RoomMatchFinish.data = new RoomMatchFinishDetail();
            // Class experience and level start at 0 before the reply is applied.
            Data.RoomMatchFinish.data.class_chara_experience = 0;
            Data.RoomMatchFinish.data.class_chara_level = 0;

            new BattleFinishResponsProcessing().Processing(ResponseData, Data.RoomMatchFinish.data);

            return ret;
        }
    }
}
