/*
 * Fills the two-pick card selection base for the colosseum: the class id and skin id come from the
 * ColosseumUI instance, and the deck and candidate cards come from ColosseumData.TwoPickData. A
 * chosen card id is sent to the server in a card-set task. When the task finishes, "returnPost" is
 * sent to this object. Ending the selection resets the ColosseumUI step to BASE_INIT and copies
 * the two-pick deck's card ids into the first colosseum deck.
 */
using System.Collections.Generic;
using UnityEngine;
using Cute;
using static Cute.Toolbox;
using Wizard;
// using Wizard.Data.ArenaData;  (Data.ArenaData is a field, not a namespace: reached through it below)

public class ColosseumTwoPickCardSelect : TwoPickCardSelectBase
{
	private static Cute.NetworkManager NetworkManager { get { return Cute.Toolbox.NetworkManager; } }
	protected override CardBasePrm.ClanType GetSelectedClassId()
	{
		// The stored int is cast straight to ClanType, with no range check.
		return (CardBasePrm.ClanType)ColosseumUI.GetInstance().selectClassId;
	}

	protected override int GetSelectedSkinId()
	{
		return ColosseumUI.GetInstance().selectSkinId;
	}

	protected override global::Wizard.Scripts.Network.Data.TableData.Arena.TwoPick.Deck GetDeckInfo()
	{
		return global::Wizard.Data.ArenaData.ColosseumData.TwoPickData.DeckData;
	}

	protected override global::Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick.CandidateCardInfo GetCardInfo()
	{
		return global::Wizard.Data.ArenaData.ColosseumData.TwoPickData.CandidateCard;
	}

	protected override void CardSelectEndAction()
	{
		ColosseumUI.GetInstance().Step = ColosseumUI.STEP.BASE_INIT;
		List<int> cardIdList = new List<int>();
		// The ids are copied into a new list, so the deck receives its own list rather than the
		// array in the deck data.
		cardIdList.AddRange(global::Wizard.Data.ArenaData.ColosseumData.TwoPickData.DeckData.cardIds);
		// Index 0 requires DeckList to hold at least one deck.
		global::Wizard.Data.ArenaData.ColosseumData.DeckList[0].SetCardIdList(cardIdList);
	}

	protected override void ConnectTask(int selectedCardId)
	{
		ColosseumTwoPickCardSetTask colosseumTwoPickCardSetTask = new ColosseumTwoPickCardSetTask();
		colosseumTwoPickCardSetTask.SetParameter(selectedCardId);
		// The callback ignores the result code and always sends "returnPost" once Connect invokes
		// it.
		StartCoroutine(NetworkManager.Connect((NetworkTask)colosseumTwoPickCardSetTask, delegate(NetworkTask.ResultCode result)
		{
			base.gameObject.SendMessage("returnPost");
		}, null, null, true, false, true, true));
	}

	/// <summary>
	/// Does the same deck copy as CardSelectEndAction, but without resetting the step, and then
	/// sends "returnPost".
	/// </summary>
	private void CardSetSuccess(NetworkTask.ResultCode resultCode)
	{
		List<int> cardIdList = new List<int>();
		cardIdList.AddRange(global::Wizard.Data.ArenaData.ColosseumData.TwoPickData.DeckData.cardIds);
		global::Wizard.Data.ArenaData.ColosseumData.DeckList[0].SetCardIdList(cardIdList);
		base.gameObject.SendMessage("returnPost");
	}
}
