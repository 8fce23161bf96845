using System.Linq;

/// <summary>
/// Changes how many evolution points evolving its targets takes: "count" is added to the usual
/// cost (count=-1 lets them evolve for no point, the usual cost being 1).
/// </summary>
public class Skill_consume_ep_modifier : GrantedBuffSkillBase
{
    private const int NORMAL_EVOLUTION_EP = 1;

    public Skill_consume_ep_modifier(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public int Modifier
    {
        get { return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.count, -NORMAL_EVOLUTION_EP); }
    }

    /// <summary>
    /// The evolution points evolving a card takes now (never below 0).
    /// </summary>
    public static int GetConsumeEp(BattleCardBase card)
    {
        int ep = NORMAL_EVOLUTION_EP + GrantedTo<Skill_consume_ep_modifier>(card).Sum(s => s.Modifier);
        return ep < 0 ? 0 : ep;
    }
}
