/*
 * Abstract arena top request. GetTaskInstance returns the two-pick TopTask for mode 1 and null
 * otherwise; subclasses supply a parameterless SetParameter.
 */
namespace Wizard.Scripts.Network.Task.Arena
{
    public abstract class ArenaTopTaskBase: BaseTask
    {
        public static ArenaTopTaskBase GetTaskInstance(int mode)
        {
            ArenaTopTaskBase instance = null;

            if (mode == 1)
            {
                instance = new TwoPick.TopTask();
            }

            return instance;
        }

        public abstract void SetParameter();
    }
}
