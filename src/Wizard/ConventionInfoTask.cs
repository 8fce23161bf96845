/*
 * Fetches convention info and fills one ConventionList, created with the task, from the response's
 * tournament_list. The same list instance is refilled on each call, and it is touched only when
 * the base parse reports success.
 */
namespace Wizard
{
    public class ConventionInfoTask : BaseTask
    {
        public ConventionList OfflineConventionList
        {
            get;
            private set;
        }

        public ConventionInfoTask()
        {
            this.type = ApiType.Type.ConventionInfo;
            this.OfflineConventionList = new ConventionList();
        }

        protected override int Parse()
        {
            var check_point = base.Parse();
            if (check_point != ReturnCodeDef.Success)
            {
                return check_point;
            }
            var data = this.ResponseData["data"];
            OfflineConventionList.Parse(data["tournament_list"]);
            return check_point;
        }
    }
}
