using Wizard.Battle.View.Vfx;

/// <summary>
/// A skill that does nothing: it stands where a card has a skill slot without an effect.
/// </summary>
public class Skill_none : SkillBase
{
    public Skill_none(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        return NullVfxWithLoading.GetInstance();
    }
}
