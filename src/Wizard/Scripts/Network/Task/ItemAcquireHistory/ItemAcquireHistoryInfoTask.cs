/*
 * Requests the item acquisition history with no parameters. On success it replaces
 * Wizard.Data.ItemAcquireHistoryInfo with one built from data.histories. On any other result the
 * previous value is kept.
 */
using LitJson;
using Wizard.Scripts.Network.Data.TaskData;

namespace Wizard.Scripts.Network.Task.ItemAcquireHistory
{
    public class ItemAcquireHistoryInfoTask : BaseTask
    {
        // 引数
        public class ItemAcquireHistoryInfoTaskParam : BaseParam
        {
        }


        public ItemAcquireHistoryInfoTask()
            : base()
        {
            type = ApiType.Type.ItemAcquireHistoryInfo;
        }

		public void SetParameter()
		{
			ItemAcquireHistoryInfoTaskParam param = new ItemAcquireHistoryInfoTaskParam();

			this.Params = param;
		}

        protected override int Parse()
        {
            int result = base.Parse();

            if (result != ReturnCodeDef.Success)
            {
                return result;
            }

            Wizard.Data.ItemAcquireHistoryInfo = new ItemAcquireHistoryInfo(ResponseData["data"]["histories"]);

            return result;
        }
    }
}
