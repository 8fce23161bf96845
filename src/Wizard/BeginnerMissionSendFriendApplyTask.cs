/*
 * Sends a beginner-mission friend application for the given friend id. SetParameter builds the
 * request body before sending. There is no Parse override, so the reply is handled only by
 * BaseTask.
 */
namespace Wizard
{
    /// <summary> [Request] BeginnerMissionSendFriendApplyTask </summary>
    public class BeginnerMissionSendFriendApplyTask : BaseTask
    {
        /// <summary> コンストラクタ </summary>
        public BeginnerMissionSendFriendApplyTask()
        {
            this.type = ApiType.Type.BeginnerMissionSendApply;
        }

        /// <summary> パラメータを設定します </summary>
        public void SetParameter(int friend_id)
        {
            BeginnerMissionSendFriendApplyTaskParam p = new BeginnerMissionSendFriendApplyTaskParam();

            p.friend_id = friend_id;
            this.Params = p;
        }

        /// <summary> パラメータクラス </summary>
        public class BeginnerMissionSendFriendApplyTaskParam : BaseParam
        {
            public int friend_id;
        }
    }
}
