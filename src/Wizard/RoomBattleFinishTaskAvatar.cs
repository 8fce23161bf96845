/*
 * Runs the base as an open-room finish, then switches to the gathering finish API when isGathering
 * is true and to the avatar open-room finish API otherwise.
 */
namespace Wizard
{
    /// <summary> 大会用なのでこのタスクでアバター配布用のものは作らない </summary>
    public class RoomBattleFinishTaskAvatar : global::Wizard.RoomBattleFinishTask
    {
        public RoomBattleFinishTaskAvatar(bool isGathering) : base(false, false) 
        {
            if (isGathering)
            {
                type = ApiType.Type.GatheringRoomBattleFinish;
                return;
            }
            this.type = ApiType.Type.OpenRoomMatchFinishAvatar;
        }
    }
}
