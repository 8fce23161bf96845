using Wizard.Battle.View.Vfx;

/// <summary>
/// A play restriction: the owner card can be played only while the skill's condition holds.
/// Activating it changes nothing.
/// </summary>
public class Skill_can_play_self : SkillBase
{
    public Skill_can_play_self(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        return NullVfxWithLoading.GetInstance();
    }
}
