/*
 * Asks the server to publish a transition and, on success, stores data.password as text in
 * Password. A failed call leaves Password unchanged, which is null on a new task.
 */
namespace Wizard
{
    public class TransitionPublishTask : BaseTask
    {
        public string Password
        {
            get;
            private set;
        }

        public TransitionPublishTask()
        {
            this.type = ApiType.Type.TransitionPublish;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ReturnCodeDef.Success)
            {
                return result;
            }

            this.Password = this.ResponseData["data"]["password"].ToString();
            return result;
        }
    }
}
