/*
 * Runs the base as an open-room matcher, then uses the gathering matching API when isGathering is
 * true and the avatar open-room matching API otherwise.
 */
namespace Wizard
{
    /// <summary> 大会用なのでこのタスクでアバター配布用のものは作らない </summary>
    public class RoomBattleDoMatchingTaskAvatar : global::Wizard.RoomBattleDoMatchingTask
    {
        public RoomBattleDoMatchingTaskAvatar(bool isGathering) : base(false, false)
        {
            if (isGathering)
            {
                type = ApiType.Type.GatheringRoomBattleDoMatching;
                return;
            }
            type = ApiType.Type.OpenRoomBattleDoMatchingAvatar;
        }
    }
}
