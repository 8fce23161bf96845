using LitJson;
using Wizard.RoomMatch;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard
{
	/// <summary>
	/// Picks one of the offered card sets of the room two-pick deck; the answer gives the deck so
	/// far and, until it is complete, the next card sets.
	/// </summary>
	public class OpenRoom2PickBattleSelectCardTask : BaseTask
	{
		public class OpenRoom2PickBattleSelectCardTaskParam : BaseParam
		{
			public int selected_id;
		}

		public OpenRoom2PickBattleSelectCardTask(TwoPickFormat twoPickFormat, RoomConnectController.BattleRule rule)
		{
			type = RoomTwoPickApiVariation.GetApiType(twoPickFormat, rule, RoomTwoPickApiVariation.VariationType.SelectCardSet);
		}

		public void SetParameter(int selectedId)
		{
			var param = new OpenRoom2PickBattleSelectCardTaskParam();
			param.selected_id = selectedId;
			Params = param;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != ReturnCodeDef.Success) { return ret; }
			JsonData data = ResponseData["data"];
			if (!data.IsObject)
			{
				return ret;
			}
			if (data.Keys.Contains("deck_info"))
			{
				Data.RoomTwoPickInfo.deckData = new Deck(data["deck_info"]);
			}
			// A complete deck offers no more sets (an info without a card list).
			Data.RoomTwoPickInfo.candidateCardInfo = data.Keys.Contains("candidate_card_list") && !Data.RoomTwoPickInfo.deckData.isSelectCompleted
				? new CandidateCardInfo(data["candidate_card_list"])
				: new CandidateCardInfo();
			return ret;
		}
	}
}
