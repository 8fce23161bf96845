using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Playback of recorded steps that change a card's numbers or only show a skill's effect: their
/// outcome comes with the record, so only the recorded change is made and the effect shown.
/// </summary>
public partial class NewReplayBattleMgr
{
    /// <summary>
    /// A cost change ends: each card's cost moves back by the amount at its position (a change
    /// that had raised the cost lowers it again, and the other way round).
    /// </summary>
    public VfxBase RemoveCostChange(List<BattleCardBase> targetCards, List<int> removeCostChangeList, bool isSpellCharge, bool isAdd)
    {
        for (int i = 0; i < targetCards.Count && i < removeCostChangeList.Count; i++)
        {
            if (targetCards[i] != null)
            {
                targetCards[i].AddCostModifier(isAdd ? -removeCostChangeList[i] : removeCostChangeList[i]);
            }
        }
        return NullVfx.GetInstance();
    }

    /// <summary>Each card loses the attack and life buffs at its position.</summary>
    public VfxBase DepriveBuff(List<BattleCardBase> targetCards, List<int> depriveOffenseBuffList, List<int> depriveLifeBuffList)
    {
        for (int i = 0; i < targetCards.Count; i++)
        {
            BattleCardBase card = targetCards[i];
            int offense = i < depriveOffenseBuffList.Count ? depriveOffenseBuffList[i] : 0;
            int life = i < depriveLifeBuffList.Count ? depriveLifeBuffList[i] : 0;
            if (card != null && (offense != 0 || life != 0))
            {
                card.AddBuffInfo(new BuffInfo(null, null, card, -offense, -life));
            }
        }
        return NullVfx.GetInstance();
    }

    /// <summary>Effects of a skill shown on its targets with nothing else recorded (independence, affiliation, union burst and skybound art changes...).</summary>
    public VfxBase ShowIndependentEffect(List<BattleCardBase> targetCards)
    {
        return ShowCardsFace(targetCards);
    }

    /// <summary>The cards' union burst / skybound art counters changed: their views show their values again.</summary>
    public VfxBase ShowChangeUnionBurstAndSkyboundArtEffect(List<BattleCardBase> targetCards)
    {
        return ShowCardsFace(targetCards);
    }

    /// <summary>A skill changed the targets' class or tribe: the skill's effect on them, then their views show their values again.</summary>
    public VfxBase ShowChangeAffiliation(BattleCardBase ownerCard, List<BattleCardBase> targetCards, CardBasePrm.ClanType clan, CardBasePrm.TribeInfo tribe,
        NetworkBattleReceiver.EffectInfo effectInfo)
    {
        return SequentialVfxPlayer.Create(CreateEffectVfx(effectInfo, ownerCard, targetCards), ShowCardsFace(targetCards));
    }

    /// <summary>The targets' fanfares can no longer work: the skill's effect on them.</summary>
    public VfxBase GiveCantActivateFanfare(BattleCardBase ownerCard, List<BattleCardBase> targetCards, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        return CreateEffectVfx(effectInfo, ownerCard, targetCards);
    }

    /// <summary>The targets' fanfares work again: their views show their state again.</summary>
    public VfxBase DepriveCantActivateFanfare(BattleCardBase ownerCard, List<BattleCardBase> targetCards)
    {
        return ShowCardsFace(targetCards);
    }

    /// <summary>The targets lost their skills: the skill's effect on them, then their views show their values again.</summary>
    public VfxBase LoseSkill(BattleCardBase ownerCard, List<BattleCardBase> targetCards, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        return SequentialVfxPlayer.Create(CreateEffectVfx(effectInfo, ownerCard, targetCards), ShowCardsFace(targetCards));
    }

    /// <summary>A card made running out of deck a win for its side: the card's effect.</summary>
    public VfxBase AttachShortageDeckWin(BattleCardBase ownerCard, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        return CreateEffectVfx(effectInfo, ownerCard, null);
    }

    /// <summary>A repeated skill of the named side: nothing is recorded beyond the repeat's own steps.</summary>
    public VfxBase ShowRepeatSkillEffect(bool isSelf)
    {
        return NullVfx.GetInstance();
    }

    /// <summary>A skill's induction shows on its card: the card's view shows its values again as the record leaves them.</summary>
    public VfxBase ShowSkillInductionEffect(BattleCardBase ownerCard, string skillVoice, bool isIgnoreVoice, NetworkBattleReceiver.CardInfo cardInfo)
    {
        if (ownerCard != null && cardInfo != null)
        {
            ClearAndUpdateParameterModifier(ownerCard, cardInfo);
        }
        return ShowCardsFace(new List<BattleCardBase> { ownerCard });
    }

    /// <summary>A white ritual stack changed by the count: the card takes the recorded cost and its view shows its values; its leaving comes as its own step.</summary>
    public VfxBase ChangeWhiteRitualStack(BattleCardBase card, int changeCount, bool isDestroy, NetworkBattleReceiver.CardInfo cardInfo)
    {
        if (card != null && cardInfo != null)
        {
            ClearAndUpdateParameterModifier(card, cardInfo);
        }
        return ShowCardsFace(new List<BattleCardBase> { card });
    }

    /// <summary>Each card's view shows its current attack, life and cost.</summary>
    private static VfxBase ShowCardsFace(List<BattleCardBase> cards)
    {
        var targets = new List<BattleCardBase>(cards ?? new List<BattleCardBase>());
        return InstantVfx.Create(() =>
        {
            foreach (BattleCardBase card in targets)
            {
                if (card != null && card.BattleCardView != null)
                {
                    card.BattleCardView.UpdateParameterView(card.Atk, card.Life, card.Cost, card.BaseParameter.CardName, card.IsInplay);
                }
            }
        });
    }
}
