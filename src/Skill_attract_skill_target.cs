using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Draws the opponent's targeted skills to its targets: while the skill lasts, each target is
/// marked to be chosen by the opponent's skills that pick a target. Stop takes the mark back.
/// </summary>
public class Skill_attract_skill_target : SkillBase
{
    public Skill_attract_skill_target(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var targets = parameter.targetCards.ToList();
        foreach (var card in targets)
        {
            var buff = AddBuffInfoIfNeeded(card);
            var info = card.SkillApplyInformation as SkillApplyInformation;
            if (info != null)
                info.GiveAttractSkillTarget();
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
            var info = container._targetCard.SkillApplyInformation as SkillApplyInformation;
            if (info != null)
                info.DepriveAttractSkillTarget();
            cards.Add(container._targetCard);
        }
        buffInfoContainer.Clear();
        CallOnUpdateSkillEffect(cards, false);
        return base.Stop(skillProcessor);
    }
}
