/*
 * Abstract arena retire request. GetTaskInstance returns the two-pick RetireTask for mode 1 and
 * null for any other mode, so callers get null for unknown modes.
 */
namespace Wizard.Scripts.Network.Task.Arena
{
    public abstract class ArenaRetireTaskBase: BaseTask
    {
        public static ArenaRetireTaskBase GetTaskInstance(int mode)
        {
            ArenaRetireTaskBase instance = null;

            if (mode == 1)
            {
                instance = new TwoPick.RetireTask();
            }

            return instance;
        }

        public abstract void SetParameter();
    }
}
