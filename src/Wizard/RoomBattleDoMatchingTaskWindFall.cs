/*
 * Open-room matching that sends to the WindFall matching API and keeps the base's parsing.
 */
namespace Wizard
{
    public class RoomBattleDoMatchingTaskWindFall : global::Wizard.RoomBattleDoMatchingTask
    {
        public RoomBattleDoMatchingTaskWindFall() : base(false, false) 
        {
            this.type = ApiType.Type.OpenRoomBattleBattleDoMatchingWindFall;
        }
    }
}
