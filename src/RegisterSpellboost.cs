using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A spellboost kept for the record: the cards boosted (by index), the skill's owner, the count
/// added and how much it differed from the skill's own count.
/// </summary>
public class RegisterSpellboost : RegisterActionBase
{
    public List<BattleCardBase> Cards { get; private set; }

    public SkillBase Skill { get; private set; }

    public int AddCount { get; private set; }

    public int DiffAddCount { get; private set; }

    public RegisterSpellboost(List<BattleCardBase> cards, SkillBase skill, int addCount, int diffAddCount)
        : base(skill != null && skill.SkillPrm.ownerCard != null && skill.SkillPrm.ownerCard.IsPlayer)
    {
        Cards = new List<BattleCardBase>(cards ?? new List<BattleCardBase>());
        Skill = skill;
        AddCount = addCount;
        DiffAddCount = diffAddCount;
    }

    public override Dictionary<string, object> ToRecord()
    {
        return new Dictionary<string, object>
        {
            { "type", "spellboost" },
            { "cards", Cards.Select(c => c.Index).ToList() },
            { "owner", Skill != null && Skill.SkillPrm.ownerCard != null ? Skill.SkillPrm.ownerCard.Index : -1 },
            { "add", AddCount },
            { "diff", DiffAddCount },
            { "is_player", IsPlayer },
        };
    }
}
