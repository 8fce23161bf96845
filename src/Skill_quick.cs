/*
 * Grants Storm to its targets and records a buff container for each card, so the grant can be
 * undone per card or all at once. Start sets the flag, adds a buff and hooks a handler for the
 * card losing its skills. Stop deprives Storm and removes the buffs of every recorded card, then
 * clears the record. A card's lose handler does this for that card only and forgets its container
 * first, so Stop won't handle it again.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Storm: its targets may attack the turn they come into play, the class too.
/// </summary>
public class Skill_quick : SkillBase
{
    public Skill_quick(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var targets = parameter.targetCards.ToList();
        foreach (var card in targets)
        {
            card.SkillApplyInformation.GiveQuick();
            var buff = AddBuffInfoIfNeeded(card);
            var container = new BuffInfoContainer(card, buff);
            buffInfoContainer.Add(container);
            SetOnLoseEvent(card, buff, container);
        }
        // False when no target was given, such as an empty target list.
        IsActivity = targets.Count > 0;
        CallOnUpdateSkillEffect(targets, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, targets);
    }

    public override VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        var cards = new List<BattleCardBase>();
        foreach (var container in buffInfoContainer)
        {
            container._targetCard.SkillApplyInformation.DepriveQuick();
            container._targetCard.RemoveBuffInfo(container._buffInfo);
            cards.Add(container._targetCard);
        }
        // The clear waits until the loop ends, so the collection isn't changed while it is being
        // walked.
        buffInfoContainer.Clear();
        CallOnUpdateSkillEffect(cards, false);
        return base.Stop(skillProcessor);
    }

    public override void SetOnLoseEvent(BattleCardBase targetCard, BuffInfo buff, BuffInfoContainer container)
    {
        targetCard.OnLoseSkillOneTime += (loseSkill, skillProcessor, card) =>
        {
            card.RemoveBuffInfo(buff);
            // Removing the container keeps a later Stop from depriving Storm a second time.
            buffInfoContainer.Remove(container);
            return card.SkillApplyInformation.DepriveQuick();
        };
    }
}
