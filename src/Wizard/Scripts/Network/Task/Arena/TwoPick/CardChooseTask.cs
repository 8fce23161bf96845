/*
 * Two-pick card-choose request that sends selected_id. On success it writes the returned deck, and
 * possibly new candidates, into the shared Wizard.Data.TwoPickInfo.
 */
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.Scripts.Network.Task.Arena.TwoPick
{
	// 2PickモードCardChooseタスク.
	public class CardChooseTask : BaseTask
	{
		// 引数
		public class ArenaTwoPickCardChooseTaskParam : BaseParam
		{
			public int selected_id;
		}


		public CardChooseTask()
			 : base()
		{
			type = ApiType.Type.ArenaTwoPickCardChoose;
		}

		public void SetParameter(int selected_id)
		{
			ArenaTwoPickCardChooseTaskParam param = new ArenaTwoPickCardChooseTaskParam();

			param.selected_id = selected_id;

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

			// SetDeckInfo must run first, because the check below reads the deck it just stored to
			// decide whether to replace the candidate list.
			Wizard.Data.TwoPickInfo.SetDeckInfo(data["deck_info"]);

			if (!Wizard.Data.TwoPickInfo.deckInfo.isSelectCompleted)
			{
				Wizard.Data.TwoPickInfo.SetCandidateCardList(data["candidate_card_list"]);
			}

			return result;
		}
	}
}
