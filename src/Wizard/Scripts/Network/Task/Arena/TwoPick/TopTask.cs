/*
 * Two-pick top request reached through ArenaTopTaskBase. On success it replaces
 * Wizard.Data.TwoPickInfo with one built from data and data_headers.
 */
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    // 2PickモードTopタスク.
    public class TopTask : ArenaTopTaskBase
    {
        // 引数
        public class ArenaTwoPickTopTaskParam : BaseParam
        {
            public int mode;
        }

        
        public TopTask() : base()
        {
            type = ApiType.Type.ArenaTwoPickTop;
        }

		public override void SetParameter()
		{
			// The mode field of the parameter stays at its int default of 0.
			ArenaTwoPickTopTaskParam param = new ArenaTwoPickTopTaskParam();

			Params = param;
		}

        protected override int Parse()
        {
            int result = base.Parse();

            if (result != ReturnCodeDef.Success)
            {
                return result;
            }

            Wizard.Data.TwoPickInfo = new Network.Data.TaskData.Arena.TwoPickInfo(
                ResponseData["data"],
                ResponseData["data_headers"]);

            return result;
        }
    }
}
