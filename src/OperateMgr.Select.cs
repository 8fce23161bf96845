using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Operations done in steps from the screen: a card is set on the field (InitSetCard) and, when
/// one of its skills lets the player pick targets, waits there until the targets are picked
/// (BattleCardSelect) or the pick is cancelled (SelectCancel: the card goes back). Choices and
/// fusions work the same way. The steps are told to listeners (the sender tells the opponent,
/// the recorders record them).
/// </summary>
public partial class OperateMgr
{
    private BattleCardBase _pendingCard;

    public event Action<BattleCardBase, bool, List<BattleCardBase>, bool> OnStartSelect;

    public event Action<BattleCardBase, bool, List<BattleCardBase>, bool> OnStartMultipleSelect;

    public event Action<BattleCardBase, bool, BattleCardBase, bool, bool> OnSelect;

    public event Action<BattleCardBase, bool, BattleCardBase, bool, bool> OnCompleteSelect;

    public event Action<BattleCardBase, bool, bool> OnCancelSelect;

    public event Action<BattleCardBase, bool, List<BattleCardBase>, bool> OnStartChoice;

    public event Action<BattleCardBase, bool, List<BattleCardBase>, BattleCardBase, List<int>, bool, bool> OnCompleteChoice;

    public event Action<BattleCardBase, bool, bool> OnCancelChoice;

    public event Action<BattleCardBase, List<BattleCardBase>> OnStartFusion;

    public event Action<int, bool, int, bool> OnSelectFusion;

    public event Action<BattleCardBase> OnCancelFusion;

    public event Action<BattleCardBase, IEnumerable<BattleCardBase>> OnBeforeFusion;

    /// <summary>After a fusion, with the fusing card; the handlers' effects play then.</summary>
    public event Func<BattleCardBase, VfxBase> OnAfterFusion;

    /// <summary>Right before an evolve: the card as it was, the card, the targets picked.</summary>
    public event Action<BattleCardBase, BattleCardBase, IEnumerable<BattleCardBase>> OnJustBeforeEvolve;

    /// <summary>
    /// Sets a card on the field: a card without targets to pick is played (or evolved, when it
    /// is already in play) at once; one whose skill lets the player pick waits for
    /// BattleCardSelect.
    /// </summary>
    public VfxBase InitSetCard(BattleCardBase card, bool isPlayer, bool isSelectSkill = false, bool onCard = false, bool isChoice = false,
        bool transformable = false, bool isPlayVfx = true, bool isNotShowSelectActionArrow = false, bool isChoiceBrave = false)
    {
        if (card == null)
            return NullVfx.GetInstance();
        if (isSelectSkill)
        {
            _pendingCard = card;
            return NullVfx.GetInstance();
        }
        // A card the player's touch set on the field (onCard) is played by the touch's play step (PlayCardProcessor).
        if (onCard)
            return NullVfx.GetInstance();
        return Operate(card, isPlayer, card.IsInplay && !card.IsClass, null, isChoiceBrave);
    }

    /// <summary>
    /// The target of the card that waits on the field is picked: the card no longer waits and its
    /// side's view stops showing the selection (the hand is touchable again). The card is played
    /// (or evolved) with its targets by the step that follows the pick (the touch's
    /// PlayCardProcessor or EvolutionCardProcessor, the replay's and the recovery's PlayCard).
    /// </summary>
    public VfxBase BattleCardSelect(BattleCardBase actCard, BattleCardBase selectedCard, bool from = true, bool justUsed = false,
        bool isTransformSkill = false, bool isGute = false, bool isMyBrave = false)
    {
        return BattleCardSelect(actCard, selectedCard != null ? new List<BattleCardBase> { selectedCard } : new List<BattleCardBase>(),
            from, justUsed, isTransformSkill, isGute, isMyBrave);
    }

    public VfxBase BattleCardSelect(BattleCardBase actCard, List<BattleCardBase> selectedCards, bool from = true, bool justUsed = false,
        bool isTransformSkill = false, bool isGute = false, bool isMyBrave = false)
    {
        if (actCard == null)
            return NullVfx.GetInstance();
        if (_pendingCard == actCard)
            _pendingCard = null;
        return actCard.SelfBattlePlayer.BattleView.CreateStopShowSelectVfx(actCard, true, true, isTransformSkill);
    }

    private VfxBase Operate(BattleCardBase card, bool isPlayer, bool isEvolve, List<BattleCardBase> targets, bool isChoiceBrave)
    {
        if (isEvolve)
        {
            if (OnJustBeforeEvolve != null)
                OnJustBeforeEvolve(card, card, targets ?? new List<BattleCardBase>());
            return EvolutionCard(card, isPlayer, targets);
        }
        return PlayCard(card, isPlayer, targets, false, null, false, isChoiceBrave);
    }

    /// <summary>The pick is given up: a hand card that waited goes back to its place in the hand, to be played again.</summary>
    public void SelectCancel(BattleCardBase actCard, bool busy = false, bool completeFlag = false, bool isTransformSkill = false, bool isNotReturnHand = false)
    {
        if (_pendingCard == actCard)
            _pendingCard = null;
        if (actCard != null && actCard.IsInHand && actCard.SelfBattlePlayer.BattleView != null)
            actCard.SelfBattlePlayer.BattleView.HandView.UnhideCardFromView(actCard.BattleCardView, 0.2f);
    }

    public void StartSelectCard(BattleCardBase actCard, bool isEvolve, List<BattleCardBase> targetCards, bool isChoiceBrave = false)
    {
        if (OnStartSelect != null)
            OnStartSelect(actCard, isEvolve, targetCards, isChoiceBrave);
    }

    public void StartMultipleSelectCard(BattleCardBase actCard, bool isEvolve, List<BattleCardBase> targetCards, bool isChoiceBrave = false)
    {
        if (OnStartMultipleSelect != null)
            OnStartMultipleSelect(actCard, isEvolve, targetCards, isChoiceBrave);
    }

    public void SelectCard(BattleCardBase selectedCard, bool isEvolve, BattleCardBase actCard, bool isChoiceBrave = false, bool isBurialRite = false)
    {
        if (OnSelect != null)
            OnSelect(selectedCard, isEvolve, actCard, isBurialRite, isChoiceBrave);
    }

    public void CompleteSelectCard(BattleCardBase selectedCard, bool isEvolve, BattleCardBase actCard, bool isChoiceBrave = false, bool isBurialRite = false)
    {
        if (OnCompleteSelect != null)
            OnCompleteSelect(selectedCard, isEvolve, actCard, isChoiceBrave, isBurialRite);
    }

    public void CancelSelect(BattleCardBase actCard, bool isEvolve, bool isChoiceBrave = false)
    {
        if (_pendingCard == actCard)
            _pendingCard = null;
        if (OnCancelSelect != null)
            OnCancelSelect(actCard, isEvolve, isChoiceBrave);
    }

    public void StartChoiceCard(BattleCardBase actCard, bool isEvolve, List<BattleCardBase> choiceCards, bool isChoiceBrave = false)
    {
        if (OnStartChoice != null)
            OnStartChoice(actCard, isEvolve, choiceCards, isChoiceBrave);
    }

    public void CompleteChoiceCard(BattleCardBase chosenCard, bool isEvolve, List<BattleCardBase> chosenCards, BattleCardBase actCard,
        List<int> chosenIndexes, bool needSkillSelectAfter, bool isChoiceBrave = false)
    {
        if (OnCompleteChoice != null)
            OnCompleteChoice(chosenCard, isEvolve, chosenCards, actCard, chosenIndexes, needSkillSelectAfter, isChoiceBrave);
    }

    public void CancelChoice(BattleCardBase actCard, bool isEvolve, bool isChoiceBrave = false)
    {
        if (_pendingCard == actCard)
            _pendingCard = null;
        if (OnCancelChoice != null)
            OnCancelChoice(actCard, isEvolve, isChoiceBrave);
    }

    public void StartFusionSelect(BattleCardBase actCard, List<BattleCardBase> selectableCards)
    {
        if (OnStartFusion != null)
            OnStartFusion(actCard, selectableCards);
    }

    public void SelectFusion(int selectedIndex, bool isSelect, bool isFusionMetamorphoseFrameEffect, int maxSelectCount, BattleCardBase selectedCard)
    {
        if (OnSelectFusion != null)
            OnSelectFusion(selectedIndex, isSelect, maxSelectCount, isFusionMetamorphoseFrameEffect);
    }

    public void CancelFusion(BattleCardBase actCard)
    {
        if (OnCancelFusion != null)
            OnCancelFusion(actCard);
    }

    /// <summary>
    /// Fusion: the picked cards leave the hand into the fusing card (they count as fusion
    /// ingredients). Only cards of the side's own hand can be fused, and the fusing card must be
    /// in the hand too.
    /// </summary>
    public VfxBase FusionCard(BattleCardBase actCard, bool isPlayer, List<BattleCardBase> ingredients)
    {
        var player = GetPlayer(isPlayer);
        if (actCard == null || !player.HandCardList.Contains(actCard) || ingredients == null)
            return NullVfx.GetInstance();
        var fused = ingredients.Where(c => c != null && c != actCard && player.HandCardList.Contains(c)).ToList();
        if (fused.Count == 0)
            return NullVfx.GetInstance();
        if (OnBeforeFusion != null)
            OnBeforeFusion(actCard, fused);
        foreach (var card in fused)
        {
            player.HandCardList.Remove(card);
            card.Place = BattleCardBase.CardPlace.Cemetery;
            player.FusionIngredientAndDiscardedCardList.Add(card);
        }
        var vfxs = new List<VfxBase> { Done(true, "fusion", actCard) };
        if (OnAfterFusion != null)
            vfxs.AddRange(OnAfterFusion.GetInvocationList().Cast<Func<BattleCardBase, VfxBase>>().Select(f => f(actCard)));
        return VfxChain.Of(vfxs);
    }

    /// <summary>The card is about to evolve (the screen shows it before the evolve itself).</summary>
    public void BeforeEvolutionCard(BattleCardBase actCard)
    {
        if (OnJustBeforeEvolve != null)
            OnJustBeforeEvolve(actCard, actCard, new List<BattleCardBase>());
    }
}
