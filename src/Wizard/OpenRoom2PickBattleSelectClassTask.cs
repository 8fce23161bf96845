using LitJson;
using Wizard.RoomMatch;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard
{
	/// <summary>
	/// Picks the class (chaos formats: the chaos leader) of the room two-pick deck; the answer gives
	/// the first card sets to choose from and the deck so far.
	/// </summary>
	public class OpenRoom2PickBattleSelectClassTask : BaseTask
	{
		public class OpenRoom2PickBattleSelectClassTaskParam : BaseParam
		{
			public int class_id;
		}

		public class OpenRoom2PickBattleSelectChaosTaskParam : BaseParam
		{
			public int chaos_id;
		}

		public OpenRoom2PickBattleSelectClassTask(TwoPickFormat twoPickFormat, RoomConnectController.BattleRule rule)
		{
			type = RoomTwoPickApiVariation.GetApiType(twoPickFormat, rule, RoomTwoPickApiVariation.VariationType.SelectClass);
		}

		public void SetParameter(int classId)
		{
			var param = new OpenRoom2PickBattleSelectClassTaskParam();
			param.class_id = classId;
			Params = param;
		}

		/// <summary>
		/// Chaos formats send the chaos id of the picked leader; the class and character are those
		/// of that leader among the candidates.
		/// </summary>
		public void SetParameterForChaos(int chaosId)
		{
			var param = new OpenRoom2PickBattleSelectChaosTaskParam();
			param.chaos_id = chaosId;
			Params = param;
			CandidateChaos chaos = Data.RoomTwoPickInfo.CandidateChaos;
			foreach (var chara in chaos.CharaData)
			{
				if (chara.ChaosId == chaosId)
				{
					chaos.SelectedChaosId = chara.ChaosId;
					chaos.SelectedClassId = chara.ClassId;
					chaos.SelectedCharaId = chara.CharaId;
				}
			}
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
			if (data.Keys.Contains("candidate_card_list"))
			{
				Data.RoomTwoPickInfo.candidateCardInfo = new CandidateCardInfo(data["candidate_card_list"]);
			}
			if (data.Keys.Contains("deck_info"))
			{
				Data.RoomTwoPickInfo.deckData = new Deck(data["deck_info"]);
			}
			return ret;
		}
	}
}
