/*
 * Binds a parameterless task to the AbortSoloPlayRecovery API type; all sending and parsing is
 * inherited.
 */
namespace Wizard
{
    public class AbortSoloPlayRecoveryTask : BaseTask

    {
        public AbortSoloPlayRecoveryTask()
        {
            type = ApiType.Type.AbortSoloPlayRecovery;
        }
    }
}
