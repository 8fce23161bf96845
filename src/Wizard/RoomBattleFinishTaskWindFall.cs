/*
 * Open-room finish report sent to the WindFall finish API, keeping the base's parsing.
 */
namespace Wizard
{
    public class RoomBattleFinishTaskWindFall : global::Wizard.RoomBattleFinishTask
    {
        public RoomBattleFinishTaskWindFall() : base(false, false) 
        {
            this.type = ApiType.Type.OpenRoomMatchFinishWindFall;
        }
    }
}
