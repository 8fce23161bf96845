/*
 * Holds a damage amount with the skill that caused it, or null, and derives its kind from the
 * owning card's type on each read of DamageKind; the checks run unit, spell, field in that order,
 * so the first match wins.
 */
using UnityEngine;

public class DamageInfo
{
    // スキルに依らないダメージ
    public const string DAMAGE_BATTLE = "battle";

    // ユニットスキルによるダメージ
    public const string DAMAGE_UNIT = "unit";

    // 魔法・フィールドスキルによるダメージ
    public const string DAMAGE_SPELL = "spell";
    public const string DAMAGE_FIELD = "field";

    /// <summary>
    /// 関連スキル
    /// </summary>
    public SkillBase Skill { get; private set; }
    public int Damage { get; private set; }

    public DamageInfo(SkillBase skill, int damage)
    {
        this.Skill = skill;
        this.Damage = damage;
    }

    public string DamageKind
    {
        get
        {
            if (this.Skill == null)
            {
                return DAMAGE_BATTLE;
            }

            if (this.Skill.SkillPrm.ownerCard.IsUnit)
            {
                return DAMAGE_UNIT;
            }
            if (this.Skill.SkillPrm.ownerCard.IsSpell)
            {
                return DAMAGE_SPELL;
            }
            if (this.Skill.SkillPrm.ownerCard.IsField)
            {
                return DAMAGE_FIELD;
            }

            // Reached when the owner card is none of the three types; no constant covers this
            // case.
            return string.Empty;
        }
    }
}
