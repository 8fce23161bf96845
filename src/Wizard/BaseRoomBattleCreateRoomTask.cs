/*
 * Shared parsing for room-creation tasks: after BaseTask's parse it looks for battle_id in the
 * data object, whatever the result code, and when present stores it both in BattleID and in
 * Data.LastRoomBattleId.
 */
namespace Wizard
{
    /// <summary>
    /// ルーム対戦ルーム作成用タスクの親
    /// </summary>
    public class BaseRoomBattleCreateRoomTask : BaseTask
    {
        /// <summary>対戦ID</summary>
        public string BattleID { get; set; }

        protected override int Parse()
        {
            int ret = base.Parse();
            LitJson.JsonData battleId;
            if (this.ResponseData["data"].TryGetValue("battle_id", out battleId))
            {
                BattleID = battleId.ToString();
                Wizard.Data.LastRoomBattleId = BattleID;
            }
            return ret;
        }
    }
}
