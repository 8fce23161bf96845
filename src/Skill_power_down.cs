/// <summary>
/// Lowers its targets' attack and life by the option's values ("add_offense=1&amp;add_life=1"
/// lowers both by 1). Cards that can't be debuffed are skipped.
/// </summary>
public class Skill_power_down : Skill_powerup
{
    public Skill_power_down(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    protected override int Sign { get { return -1; } }
}
