using System.Linq;

/// <summary>
/// Its targets take no damage of the kind "type" names while the skill lasts: "all" (any damage,
/// the default), "next" (the next damage only, then the shield is gone), "skill" (damage from
/// skills) or "spell" (damage from spells).
/// </summary>
public class Skill_shield : GrantedBuffSkillBase
{
    private const string TYPE_ALL = "all";
    private const string TYPE_NEXT = "next";
    private const string TYPE_SKILL = "skill";
    private const string TYPE_SPELL = "spell";

    public Skill_shield(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    private string ShieldType
    {
        get { return OptionValue.GetString(SkillFilterCreator.ContentKeyword.type, TYPE_ALL); }
    }

    public bool IsAllDamageShield { get { return ShieldType == TYPE_ALL; } }

    public bool IsNextDamageShield { get { return ShieldType == TYPE_NEXT; } }

    public bool IsSkillDamageShield { get { return ShieldType == TYPE_SKILL; } }

    public bool IsSpellDamageShield { get { return ShieldType == TYPE_SPELL; } }

    /// <summary>
    /// Whether this shield stops damage to a card from sourceSkill (null for combat damage).
    /// </summary>
    public bool Blocks(SkillBase sourceSkill)
    {
        if (IsAllDamageShield || IsNextDamageShield)
        {
            return true;
        }
        if (sourceSkill == null)
        {
            return false;
        }
        if (IsSkillDamageShield)
        {
            return true;
        }
        return IsSpellDamageShield && sourceSkill.SkillPrm.ownerCard != null && sourceSkill.SkillPrm.ownerCard.IsSpell;
    }

    /// <summary>
    /// The damage a card takes after its shields: 0 when one blocks it. A "next" shield that
    /// blocks is used up on that card.
    /// </summary>
    public static int ModifyReceivedDamage(BattleCardBase card, int damage, SkillBase sourceSkill)
    {
        if (damage <= 0)
        {
            return damage;
        }
        var shield = GrantedTo<Skill_shield>(card).Where(s => s.Blocks(sourceSkill))
            .OrderBy(s => s.IsNextDamageShield ? 1 : 0).FirstOrDefault();
        if (shield == null)
        {
            return damage;
        }
        if (shield.IsNextDamageShield)
        {
            shield.UseUp(card);
        }
        return 0;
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
        CallOnUpdateSkillEffect(new System.Collections.Generic.List<BattleCardBase> { card }, false);
    }
}
