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
            int check_point = base.Parse();
            if (check_point != ReturnCodeDef.Success)
            {
                return check_point;
            }

            // The shared practice data is replaced only on success. A failure keeps the previous
            // manager.
            Data.PracticeDataMgr = new PracticeDataMgr(this.ResponseData["data"]);

            return check_point;
        }
    }
}
