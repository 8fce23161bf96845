using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Changes the cards other skills put into the hand: each target card gets a buff of this skill
/// shown in its detail ("token_draw_modifier" names what changes). Stop takes the buffs back.
/// </summary>
public class Skill_token_draw_modifier : SkillBase
{
    public Skill_token_draw_modifier(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var targets = parameter.targetCards.ToList();
        foreach (var card in targets)
        {
            var buff = AddBuffInfoIfNeeded(card);
            buff.IsReserveTokenDrawSkill = true;
            buffInfoContainer.Add(new BuffInfoContainer(card, buff, -1, OptionValue.GetOption("token_draw_modifier", string.Empty)));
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
