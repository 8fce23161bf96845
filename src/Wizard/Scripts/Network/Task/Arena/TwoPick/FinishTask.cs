/*
 * Two-pick finish request with an empty parameter object. On success it stores the returned
 * rewards on the existing TwoPickInfo and updates the player's held goods from reward_list.
 */
using LitJson;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    // 2PickモードFinishタスク.
    public class FinishTask : BaseTask
    {
        // 引数
        public class FinishTaskParam : BaseParam
        {
        }


        public FinishTask()
            : base()
        {
            type = ApiType.Type.ArenaTwoPickFinish;
        }

		public void SetParameter()
		{
			FinishTaskParam param = new FinishTaskParam();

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

            // TwoPickInfo must already exist here, as built by an earlier entry or top task.
            Wizard.Data.TwoPickInfo.SetEntryRewardList(data["rewards"]);

            // データ管理情報更新.
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);

            return result;
        }
    }
}
