/*
 * Competition card-choose request. SetParameter sends the selected id, and Parse keeps the parsed
 * deck and candidates as fields on this task rather than in shared game data.
 */
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

namespace Wizard.Scripts.Network.Task.Arena.Competition
{
	// 2PickモードCardChooseタスク.
	public class CardChooseTask : BaseTask
	{
		// 引数
		public class CompetitionCardChooseTaskParam : BaseParam
		{
			public int selected_id;
		}


		public CardChooseTask()
			 : base()
		{
			type = ApiType.Type.CompetitionCardChoose;
		}

		public void SetParameter(int selected_id)
		{
			CompetitionCardChooseTaskParam param = new CompetitionCardChooseTaskParam();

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

			DeckInfo			= new Deck(data["deck_info"]);

			// Candidate cards are parsed only while deck selection is unfinished. Once
			// isSelectCompleted is true, CandidateCardInfo keeps its previous value, which is null
			// on a fresh task.
			if (!DeckInfo.isSelectCompleted)
			{
				CandidateCardInfo = new CandidateCardInfo(data["candidate_card_list"]);
			}

			return result;
		}

		public CandidateCardInfo	CandidateCardInfo;
		public Deck					DeckInfo;
	}
}
