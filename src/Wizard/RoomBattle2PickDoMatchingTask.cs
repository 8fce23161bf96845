/*
 * Requests room matching for Two Pick battles. The base sets up the open-room variant with popups
 * skipped, then the API type is replaced by the one chosen for the Two Pick format, the rule and
 * the matching step.
 */
using Cute;

namespace Wizard
{
    /// <summary> [Request]***rooms/battle2PickdoMatching </summary>
    public class RoomBattle2PickDoMatchingTask : RoomBattleDoMatchingTask
    {
        public class RoomBattle2PickDoMatchingTaskParam : BaseParam
        {
            public int deck_no;
        }

        public RoomBattle2PickDoMatchingTask(TwoPickFormat deckFormatType, global::Wizard.RoomMatch.RoomConnectController.BattleRule rule) : base(false, false)
        {
            this.type = RoomTwoPickApiVariation.GetApiType(deckFormatType, rule, RoomTwoPickApiVariation.VariationType.DoMatching);

            SkipCuteTimeOutPopup();
            SkipCuteHttpStatusErrorPopup();
            SkipAllCuteResultCodeCheckErrorPopup();
        }
    }
}
