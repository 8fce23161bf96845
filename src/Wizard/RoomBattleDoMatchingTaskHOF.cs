/*
 * Open-room matching that sends to the HOF matching API and keeps the base's parsing.
 */
namespace Wizard
{
    public class RoomBattleDoMatchingTaskHOF : global::Wizard.RoomBattleDoMatchingTask
    {
        public RoomBattleDoMatchingTaskHOF() : base(false, false) 
        {
            this.type = ApiType.Type.OpenRoomBattleBattleDoMatchingHOF;
        }
    }
}
