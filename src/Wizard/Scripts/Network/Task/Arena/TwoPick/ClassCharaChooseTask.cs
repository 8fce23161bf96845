/*
 * Two-pick class-choose request that sends class_id. On success it fills the shared TwoPickInfo
 * with the class, deck and candidate cards from a single response.
 */
using LitJson;
using Wizard.Scripts.Network.Data.TaskData;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
    // 2PickモードClassCharaChooseタスク.
    public class ClassCharaChooseTask : BaseTask
    {
        // 引数
        public class ArenaTwoPickClassCharaChooseTaskParam : BaseParam
        {
            public int class_id;
        }


        public ClassCharaChooseTask() : base()
        {
            type = ApiType.Type.ArenaTwoPickClassCharaChoose;
        }

		public void SetParameter(int class_id)
		{
			ArenaTwoPickClassCharaChooseTaskParam param = new ArenaTwoPickClassCharaChooseTaskParam();

			param.class_id = class_id;

			this.Params = param;
		}

        protected override int Parse()
        {
            int result = base.Parse();

            if (result != ReturnCodeDef.Success)
            {
                return result;
            }

            JsonData data = ResponseData["data"];

            // Unlike the card-choose task, this sets the candidate list without checking
            // isSelectCompleted. All three setters call into Wizard.Data.TwoPickInfo, so it must
            // already exist, for example as built by the entry or top task.
            Wizard.Data.TwoPickInfo.SetClassInfo(data["class_info"]);
            Wizard.Data.TwoPickInfo.SetDeckInfo(data["deck_info"]);
            Wizard.Data.TwoPickInfo.SetCandidateCardList(data["candidate_card_list"]);

            return result;
        }
    }
}
