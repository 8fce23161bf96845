/*
 * Reports the end of a Two Pick room battle, replacing the base's open-room API with the one
 * chosen for its format, rule and finish step.
 */
using Cute;

namespace Wizard
{
    /// <summary> [Request] RoomBattle2PickFinishTask </summary>
    public class RoomBattle2PickFinishTask : RoomBattleFinishTask
    {
        /// <summary> コンストラクタ </summary>
        public RoomBattle2PickFinishTask(TwoPickFormat deckFormatType, global::Wizard.RoomMatch.RoomConnectController.BattleRule rule) : base(false, false)
        {
            this.type = RoomTwoPickApiVariation.GetApiType(deckFormatType, rule, RoomTwoPickApiVariation.VariationType.Finish);
        }
    }
}
