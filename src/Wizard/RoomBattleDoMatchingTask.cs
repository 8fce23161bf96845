/*
 * Requests room battle matching for convention, gathering or open rooms, with the timeout, HTTP
 * status and result-code error popups skipped. On success, Parse replaces
 * Data.RoomBattleMatching.data with a fresh record that holds the matching state, the battle state
 * and the latest room battle id.
 */
using Cute;

namespace Wizard
{
    /// <summary> [Request]***rooms/battleRoomBattledoMatching </summary>
    public class RoomBattleDoMatchingTask : DoMatchingBase
    {
        public RoomBattleDoMatchingTask(bool isConvention, bool isGathering)
        {
            // Convention takes precedence over gathering when both flags are true.
            if (isConvention)
            {
                type = ApiType.Type.EventRoomBattleBattleDoMatching;
            }
            else if (isGathering)
            {
                type = ApiType.Type.GatheringRoomBattleDoMatching;
            }
            else
            {
                type = ApiType.Type.OpenRoomBattleBattleDoMatching;
            }

            SkipCuteTimeOutPopup();
            SkipCuteHttpStatusErrorPopup();
            SkipAllCuteResultCodeCheckErrorPopup();
        }

        /// <summary> データを解析 </summary>
        protected override int Parse()
        {
            int ret = base.Parse();
            if (ret != ReturnCodeDef.Success)
            {
                return ret;
            }

            // set battle id
            Data.RoomBattleMatching.data = new RoomBattleMatchingDetail();
            // Both states start at 0, so battle_state stays 0 when the reply leaves it out.
            Data.RoomBattleMatching.data.battle_state = 0;
            Data.RoomBattleMatching.data.matching_state = 0;

            var data = ResponseData["data"];

            Data.RoomBattleMatching.data.matching_state = data["matching_state"].ToInt();
            if (data.Keys.Contains("battle_state"))
            {
                Data.RoomBattleMatching.data.battle_state = data["battle_state"].ToInt();
            }

            LitJson.JsonData battleId;
            if (data.TryGetValue("battle_id", out battleId))
            {
                Data.LastRoomBattleId = battleId.ToString();
            }

            // When the reply has no battle_id, the LastRoomBattleId stored earlier is copied
            // instead.
            Data.RoomBattleMatching.data.battleId = Data.LastRoomBattleId;
            return ret;
        }
    }
}
