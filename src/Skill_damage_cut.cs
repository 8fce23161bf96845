using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Its targets take less damage while the skill lasts. "type" says how: "all" (every damage is
/// cut by "damage", the default), "next" (the next damage only), "skill" (damage from skills),
/// or "clipping" (no single damage goes over "max", and with "life_lower_limit" the damage
/// never brings the card's life below that value).
/// </summary>
public class Skill_damage_cut : GrantedBuffSkillBase
{
    private const string TYPE_ALL = "all";
    private const string TYPE_NEXT = "next";
    private const string TYPE_SKILL = "skill";
    private const string TYPE_CLIPPING = "clipping";

    public Skill_damage_cut(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    private string CutType
    {
        get { return OptionValue.GetString(SkillFilterCreator.ContentKeyword.type, TYPE_ALL); }
    }

    public bool IsAllDamageCut { get { return CutType == TYPE_ALL; } }

    public bool IsNextDamageCut { get { return CutType == TYPE_NEXT; } }

    public bool IsSkillDamageCut { get { return CutType == TYPE_SKILL; } }

    public bool IsDamageClipping { get { return CutType == TYPE_CLIPPING; } }

    /// <summary>How much one damage is cut by.</summary>
    public int CutAmount { get { return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.damage, 0); } }

    /// <summary>The most one damage can be; int.MaxValue when there is no cap.</summary>
    public int ClippingMax { get { return OptionValue.GetInt("max", int.MaxValue); } }

    /// <summary>The life damage cannot bring the card below; -1 when there is none.</summary>
    public int LifeLowerLimit { get { return OptionValue.GetInt("life_lower_limit", -1); } }

    /// <summary>
    /// The damage a card takes after its cuts from sourceSkill (null for combat damage). Cuts
    /// come off first, then the caps apply; a "next" cut that applied is used up.
    /// </summary>
    public static int ModifyReceivedDamage(BattleCardBase card, int damage, SkillBase sourceSkill)
    {
        if (damage <= 0)
        {
            return damage;
        }
        var cuts = GrantedTo<Skill_damage_cut>(card).ToList();
        foreach (var cut in cuts.Where(s => s.IsAllDamageCut || (s.IsSkillDamageCut && sourceSkill != null)))
        {
            damage -= cut.CutAmount;
        }
        foreach (var cut in cuts.Where(s => s.IsNextDamageCut))
        {
            damage -= cut.CutAmount;
            cut.UseUp(card);
        }
        foreach (var cut in cuts.Where(s => s.IsDamageClipping))
        {
            if (damage > cut.ClippingMax)
            {
                damage = cut.ClippingMax;
            }
            if (cut.LifeLowerLimit != -1 && damage > card.Life - cut.LifeLowerLimit)
            {
                damage = card.Life - cut.LifeLowerLimit;
            }
        }
        return damage < 0 ? 0 : damage;
    }

    private void UseUp(BattleCardBase card)
    {
        var container = buffInfoContainer.FirstOrDefault(c => c._targetCard == card);
        if (container == null)
        {
            return;
        }
        buffInfoContainer.Remove(container);
        card.RemoveBuffInfo(container._buffInfo);
        CallOnUpdateSkillEffect(new List<BattleCardBase> { card }, false);
    }
}
