/*
 * Forwards card-play selection calls to WatchPlayCardAction only for the player's side. Every
 * override here does nothing when isPlayer is false. Choice-card selection also waits for
 * isComplete, and completing a choice resets the stored choice data before the override step runs.
 */
using System.Collections.Generic;

public class ReplayPlayCardAction : WatchPlayCardAction
{
	public ReplayPlayCardAction(BattleManagerBase battleMgr, OperateMgr operateMgr, NetworkBattleData networkBattleData) : base(battleMgr, operateMgr, networkBattleData)
	{
	}
	public override void StartSelect(int actingCardIndex, bool isPlayer = true)
	{
		if (isPlayer)
		{
			base.StartSelect(actingCardIndex, isPlayer);
		}
	}
	public override void StartChoiceSelect(int actingCardIndex, bool isPlayer = true)
	{
		if (isPlayer)
		{
			base.StartChoiceSelect(actingCardIndex, isPlayer);
		}
	}
	public override void StartSelectFusion(int actingCardIndex, bool isPlayer = true)
	{
		if (isPlayer)
		{
			base.StartSelectFusion(actingCardIndex, isPlayer);
		}
	}
	public override void SelectFusionIngredientCard(int cardIndex, bool isPlayer = true)
	{
		if (isPlayer)
		{
			base.SelectFusionIngredientCard(cardIndex, isPlayer);
		}
	}
	public override void CompleteSelectFusionIngredientCard(bool isPlayer)
	{
		if (isPlayer)
		{
			base.CompleteSelectFusionIngredientCard(isPlayer);
		}
	}
	public override void CancelSelect(bool isPlayer = true)
	{
		if (isPlayer)
		{
			base.CancelSelect(isPlayer);
		}
	}
	public override void CancelChoiceSelect(bool isPlayer = true)
	{
		if (isPlayer)
		{
			base.CancelChoiceSelect(isPlayer);
		}
	}
	public override void SelectCard(int selectedCardIndex, bool isSelfCard, bool isEvolve, bool isPlayer = true, bool isBurialRite = false, bool isChoiceBrave = false, bool isComplete = true)
	{
		if (isPlayer)
		{
			// isChoiceBrave is forced to false whatever the caller passed, so the flag reaches the
			// base only through CompleteSelectCard.
			base.SelectCard(selectedCardIndex, isSelfCard, isEvolve, isPlayer, isBurialRite, false, isComplete);
		}
	}
	public override void CompleteSelectCard(int selectedCardIndex, bool isSelfCard, bool isEvolve, bool isPlayer, bool isBurialRite, bool isChoiceBrave)
	{
		if (isPlayer)
		{
			// Completion goes through base.SelectCard with isComplete set to true rather than
			// through the base completion method, and it keeps the caller's isChoiceBrave.
			base.SelectCard(selectedCardIndex, isSelfCard, isEvolve, isPlayer, isBurialRite, isChoiceBrave, true);
		}
	}
	public override void SelectChoiceCard(int selectedChoiceCardId, bool isEvolve = false, bool isPlayer = true, bool isComplete = false)
	{
		// Both flags are required, so partial picks (isComplete false, the default) are ignored
		// and only the final selection is applied.
		if (isPlayer && isComplete)
		{
			base.SelectChoiceCard(selectedChoiceCardId, isEvolve, isPlayer, isComplete);
		}
	}
	public override void WatchSelectChoiceCards(List<int> selectedChoiceCardIds, bool isEvolve = false, bool isPlayer = true, bool isComplete = false)
	{
		// This uses the same rule as SelectChoiceCard, so a list of choice ids is forwarded only
		// once it is complete.
		if (isPlayer && isComplete)
		{
			base.WatchSelectChoiceCards(selectedChoiceCardIds, isEvolve, isPlayer, isComplete);
		}
	}
	public override void CompleteChoiceCard(List<int> choiceIdList, bool isEvolveTargetSelect, bool isPlayer = true)
	{
		if (isPlayer)
		{
			// choiceIdList and isEvolveTargetSelect are not used here. A fresh CompleteChoiceData
			// replaces any earlier one before OverrideChoicecard runs.
			CompleteChoiceDataIns = new CompleteChoiceData();
			OverrideChoicecard(isPlayer);
		}
	}
	public override void OverrideChoicecard(bool isPlayer)
	{
		if (isPlayer)
		{
			base.OverrideChoicecard(isPlayer);
		}
	}
}
