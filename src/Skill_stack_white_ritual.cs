using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Adds stacks of the white ritual to its targets ("count", 1 when not given).
/// </summary>
public class Skill_stack_white_ritual : SkillBase
{
    public Skill_stack_white_ritual(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        int count = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.count, 1);
        var targets = parameter.targetCards.ToList();
        foreach (var card in targets)
            card.SkillApplyInformation.GiveWhiteRitualCount(count);
        IsActivity = targets.Count > 0;
        CallOnUpdateSkillEffect(targets, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, targets);
    }
}
