using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Deals "damage" to its targets. The damage modifiers on the owner's class change it (for
/// example "+1 damage from spells"); a follower brought to 0 life is destroyed with the dead.
/// </summary>
public class Skill_damage : SkillBase
{
    public Skill_damage(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        int damage = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.damage, 0);
        var ownerClass = SkillPrm.selfBattlePlayer.Class;
        damage = ownerClass.SkillApplyInformation.ModifyDamage(damage, SkillPrm.ownerCard);
        var damaged = new List<BattleCardBase>();
        SkillPrm.ownerCard.SelfBattlePlayer.CallOnSkillDamageStart(SkillPrm.ownerCard);
        foreach (var card in parameter.targetCards.ToList())
        {
            var result = card.Damage(damage, this);
            if (result.Damage > 0)
                damaged.Add(card);
        }
        parameter.option.DamageCards = damaged;
        parameter.option.FixedDamage.Skill = this;
        parameter.option.FixedDamage.Damage = damage;
        return CreateSkillEffect(SkillPrm.resourceMgr, damaged);
    }
}
