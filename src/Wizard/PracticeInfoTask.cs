/*
 * Reads practice info. Only on success does it replace the global Data.PracticeDataMgr with a new
 * manager built from the response's data object, so after a failure the old manager stays.
 */
namespace Wizard
{
    public class PracticeInfoTask : BaseTask
    {
        public PracticeInfoTask()
        {
            this.type = ApiType.Type.PracticeInfo;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ReturnCodeDef.Success)
            {
                return result;
            }

            Data.PracticeDataMgr = new PracticeDataMgr(this.ResponseData["data"]);

            return result;
        }
    }
}
