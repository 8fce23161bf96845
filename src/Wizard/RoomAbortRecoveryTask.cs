namespace Wizard
{
    /// <summary> [Request] RoomAbortRecoveryTask </summary>
    public class RoomAbortRecoveryTask : BaseTask
    {
        /// <summary> コンストラクタ </summary>
        public RoomAbortRecoveryTask()
        {
            // This sends no parameters; only the API type is set.
            this.type = ApiType.Type.RoomAbortRecovery;
        }
    }
}
