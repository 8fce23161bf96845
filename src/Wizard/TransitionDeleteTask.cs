/*
 * Asks the server to delete the transition. Parse only returns the base result.
 */
namespace Wizard
{
    public class TransitionDeleteTask : BaseTask
    {
        public TransitionDeleteTask()
        {
            this.type = ApiType.Type.TransitionDelete;
        }

        protected override int Parse()
        {
            return base.Parse();
        }
    }
}
