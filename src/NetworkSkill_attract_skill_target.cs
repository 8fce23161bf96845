/// <summary>
/// Subclass that only forwards its constructor arguments to Skill_attract_skill_target and changes
/// no behaviour.
/// </summary>
public class NetworkSkill_attract_skill_target : Skill_attract_skill_target
{
    public NetworkSkill_attract_skill_target(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }
}
