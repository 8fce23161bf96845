using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The owner card gets on its target (a follower of its side): the target carries a buff of the
/// owner marked as got on, until the skill stops.
/// </summary>
public class Skill_geton : SkillBase
{
    public Skill_geton(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var targets = parameter.targetCards.Where(c => c != SkillPrm.ownerCard).ToList();
        foreach (var card in targets)
        {
            var buff = AddBuffInfoIfNeeded(card);
            buff.IsGetonSkill = true;
            buffInfoContainer.Add(new BuffInfoContainer(card, buff));
        }
        IsActivity = targets.Count > 0;
        CallOnUpdateSkillEffect(targets, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, targets);
    }

    public override VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        var cards = new List<BattleCardBase>();
        foreach (var container in buffInfoContainer)
        {
            container._targetCard.RemoveBuffInfo(container._buffInfo);
            cards.Add(container._targetCard);
        }
        buffInfoContainer.Clear();
        CallOnUpdateSkillEffect(cards, false);
        return base.Stop(skillProcessor);
    }
}
