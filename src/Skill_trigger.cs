using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Marks its targets as triggered (option "trigger=false" clears the mark); conditions with
/// "trigger=true" then hold for them.
/// </summary>
public class Skill_trigger : SkillBase
{
    public Skill_trigger(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        bool isTrigger = OptionValue.GetOption("trigger", OPTION_TRUE) == OPTION_TRUE;
        foreach (var card in parameter.targetCards.ToList())
            card.SkillApplyInformation.SetTrigger(isTrigger);
        return VfxWithLoading.Create(NullVfx.GetInstance());
    }
}
