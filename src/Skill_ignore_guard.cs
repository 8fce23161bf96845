using System.Linq;

/// <summary>
/// Its targets may attack past followers with Ward ("guard") for as long as the skill lasts.
/// </summary>
public class Skill_ignore_guard : GrantedBuffSkillBase
{
    public Skill_ignore_guard(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    /// <summary>
    /// Whether an attacker ignores Ward now.
    /// </summary>
    public static bool IsIgnoreGuard(BattleCardBase attacker)
    {
        return GrantedTo<Skill_ignore_guard>(attacker).Any();
    }
}
