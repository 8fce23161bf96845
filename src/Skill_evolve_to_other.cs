/// <summary>
/// Skill whose Start does no work of its own and returns a null visual effect from
/// NullVfxWithLoading.
/// </summary>
public class Skill_evolve_to_other : SkillBase
{
    public Skill_evolve_to_other(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }

    public override Wizard.Battle.View.Vfx.VfxWithLoading Start(CallParameter parameter)
    {
        return Wizard.Battle.View.Vfx.NullVfxWithLoading.GetInstance();
    }
}
