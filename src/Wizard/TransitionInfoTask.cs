/*
 * Queries the transition status. On success, Parse stores data.status as an integer in Status. On
 * failure, Status keeps its previous value, which is 0 on a new task.
 */
namespace Wizard
{
    public partial class TransitionInfoTask : BaseTask
    {
        public int Status
        {
            get;
            private set;
        }

        public TransitionInfoTask()
        {
            this.type = ApiType.Type.TransitionInfo;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ReturnCodeDef.Success)
            {
                return result;
            }

            Status = this.ResponseData["data"]["status"].ToInt();
            return result;
        }
    }
}
