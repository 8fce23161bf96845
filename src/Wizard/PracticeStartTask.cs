/*
 * Starts practice and, when a successful response holds mission_parameter, forwards it to the
 * game's data manager. The manager is fetched before the base parse but is used only after that
 * parse succeeds.
 */
namespace Wizard
{
    public class PracticeStartTask : BaseTask
    {
        public PracticeStartTask()
        {
            this.type = ApiType.Type.PracticeStart;
        }

        protected override int Parse()
        {
            var dataMgr = GameMgr.GetIns().GetDataMgr();

            int result = base.Parse();
            if (result != ReturnCodeDef.Success)
            {
                return result;
            }

            if (this.ResponseData["data"].Keys.Contains("mission_parameter"))
            {
                dataMgr.SetMissionNecessaryInformation(this.ResponseData["data"]["mission_parameter"]);
            }

            return result;
        }
    }
}
