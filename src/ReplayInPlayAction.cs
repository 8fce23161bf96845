/*
 * Replay variant of WatchInPlayAction that plays back only the player's own selections. Every
 * override returns early when isPlayer is false, so the other side's start, cancel and select
 * calls never reach the watch-mode focus and effect logic. Choice picks are also filtered by
 * isComplete. Card selection is always forwarded as complete. Completing a choice resets the
 * completion data locally instead of calling the base completion.
 */
using System.Collections.Generic;

public class ReplayInPlayAction : WatchInPlayAction
{
    public ReplayInPlayAction(BattleManagerBase battleMgr, OperateMgr operateMgr) : base(battleMgr, operateMgr)
    {
    }

    public override void StartSelect(int actingCardIndex, bool isPlayer = true)
    {
        // Calls for the other side are ignored. Only the player's selection start reaches the
        // base, which queues the start-select vfx.
        if(!isPlayer)
        {
            return;
        }

        base.StartSelect(actingCardIndex, isPlayer);
    }

    public override void StartChoiceSelect(int actingCardIndex, bool isPlayer = true)
    {
        if(!isPlayer)
        {
            return;
        }
        base.StartChoiceSelect(actingCardIndex, isPlayer);
    }

    public override void CancelSelect(bool isPlayer = true)
    {
        if(!isPlayer)
        {
            return;
        }

        base.CancelSelect(isPlayer);
    }
    public override void CancelChoiceSelect(bool isPlayer = true)
    {
        if(!isPlayer)
        {
            return;
        }

        base.CancelChoiceSelect(isPlayer);
    }

    public override void SelectCard(int selectedCardIndex, bool isSelfCard, bool isEvolve, bool isPlayer = true,
        bool isBurialRite = false, bool isChoiceBrave = false, bool isComplete = true)
    {
        if(!isPlayer)
        {
            return;
        }

        base.SelectCard(selectedCardIndex, isSelfCard, isEvolve, isPlayer, isBurialRite, isComplete: isComplete);
    }

    public override void CompleteSelectCard(int selectedCardIndex, bool isSelfCard, bool isEvolve, bool isPlayer, bool isBurialRite,
        bool isChoiceBrave)
    {
        if(!isPlayer)
        {
            return;
        }
        
        // Goes through base.SelectCard with isComplete forced to true, so a completion is replayed
        // as a finished selection.
        base.SelectCard(selectedCardIndex, isSelfCard, isEvolve, isPlayer, isBurialRite, isComplete: true);
    }

    public override void SelectChoiceCard(int selectedChoiceCardId, bool isEvolve = false, bool isPlayer = true,
        bool isComplete = false)
    {
        // Only finished choice picks are replayed. Intermediate picks, where isComplete is false
        // (the default), are dropped.
        if(!isPlayer || !isComplete)
        {
            return;
        }

        base.SelectChoiceCard(selectedChoiceCardId, isEvolve, isPlayer, isComplete);
    }

    public override void WatchSelectChoiceCards(List<int> selectedChoiceCardIds, bool isEvolve = false,
        bool isPlayer = true, bool isComplete = false)
    {
        // Same filter as SelectChoiceCard: both the player side and a complete selection are
        // required before the base watch logic runs.
        if(!isPlayer || !isComplete)
        {
            return;
        }

        base.WatchSelectChoiceCards(selectedChoiceCardIds, isEvolve, isPlayer, isComplete);
    }
    
    public override void CompleteChoiceCard(List<int> choiceIdList, bool isEvolveTargetSelect, bool isPlayer = true)
    {
        if(isPlayer)
        {
            // A fresh CompleteChoiceData replaces any earlier one before the override runs.
            // choiceIdList and isEvolveTargetSelect are not passed on, and base.CompleteChoiceCard
            // is not called.
            CompleteChoiceDataIns = new ReceivePlayActionsReflectionBase.CompleteChoiceData();
            OverrideChoicecard(isPlayer);
        }
        
    }

    public override void OverrideChoicecard(bool isPlayer)
    {
        if(!isPlayer)
        {
            return;
        }
        base.OverrideChoicecard(isPlayer);
    }
}
