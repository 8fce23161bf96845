/*
 * Two-pick retire request, reached through ArenaRetireTaskBase for mode 1. On success it handles
 * the response the same way as FinishTask: it stores rewards on TwoPickInfo and updates held goods
 * from reward_list.
 */
using LitJson;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    // 2PickモードRetireタスク.
    public class RetireTask : ArenaRetireTaskBase
    {
        // 引数
        public class RetireTaskParam : BaseParam
        {
        }


        public RetireTask()
            : base()
        {
            type = ApiType.Type.ArenaTwoPickRetire;
        }

		public override void SetParameter()
		{
			RetireTaskParam param = new RetireTaskParam();

            // The parameter object has no fields, but Params is still set to it.
            Params = param;
		}

        protected override int Parse()
        {
            int result = base.Parse();

            if (result != ReturnCodeDef.Success)
            {
                return result;
            }

            JsonData data = ResponseData["data"];

            Wizard.Data.TwoPickInfo.SetEntryRewardList(data["rewards"]);

            // データ管理情報更新.
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);

            return result;
        }
    }
}
