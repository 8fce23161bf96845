/*
 * Open-room finish report sent to the HOF finish API, keeping the base's parsing.
 */
namespace Wizard
{
    public class RoomBattleFinishTaskHOF : global::Wizard.RoomBattleFinishTask
    {
        public RoomBattleFinishTaskHOF() : base(false, false) 
        {
            this.type = ApiType.Type.OpenRoomMatchFinishHof;
        }
    }
}
