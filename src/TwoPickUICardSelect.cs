/*
 * Feeds the shared card-selection flow with two-pick data: the class and skin chosen in TwoPickUI,
 * and the deck and candidate cards from TwoPickInfo. A chosen card is sent through TaskManager
 * with this GameObject and the returnPost message. Finishing the selection moves TwoPickUI to its
 * battle-ready step.
 */
using Wizard.Scripts.Network.Data;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

/// <summary>
///  2pckのカード選択.
/// </summary>
public class TwoPickUICardSelect : TwoPickCardSelectBase
{
	protected override CardBasePrm.ClanType GetSelectedClassId()
	{
		return (CardBasePrm.ClanType)TwoPickUI.GetInstance().selectClassId;
	}

	protected override int GetSelectedSkinId()
	{
		return TwoPickUI.GetInstance().selectSkinId;
	}

	protected override Deck GetDeckInfo()
	{
		return Wizard.Data.TwoPickInfo.deckInfo;
	}

	protected override CandidateCardInfo GetCardInfo()
	{
		return Wizard.Data.TwoPickInfo.candidateCardInfo;
	}

	protected override void CardSelectEndAction()
	{
		TwoPickUI.GetInstance().Step = TwoPickUI.STEP.SCENE_BATTLE_OK;
	}

	protected override void ConnectTask(int selectedCardId)
	{
		TaskManager.GetInstance().StartArenaCardChooseTaskData(this.gameObject, "returnPost", selectedCardId);
	}
}
