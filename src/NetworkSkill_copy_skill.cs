/*
 * Runs the base copy skill, then refreshes skill effects for the owning card and, separately, for
 * the targets, then shows the effect from owner to targets, and returns the base effect.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

public class NetworkSkill_copy_skill : Skill_copy_skill
{
    public NetworkSkill_copy_skill(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }
    
    public override VfxWithLoading Start(SkillBase.CallParameter parameter)
    {
        // base.Start is called first, so every notification below follows it.
        var vfx = base.Start(parameter);

        // Only the exact SkillType strings quick or rush set this flag, which both update calls
        // receive.
        var isQuickOrRush = SkillType == "quick" || SkillType == "rush";
        SkillPrm.ownerCard.SelfBattlePlayer.BattleMgr.OperateMgr.CallOnUpdateSkillEffect(new List<BattleCardBase>() {SkillPrm.ownerCard}, isQuickOrRush, false, false);
        SkillPrm.ownerCard.SelfBattlePlayer.BattleMgr.OperateMgr.CallOnUpdateSkillEffect(parameter.targetCards.ToList(), isQuickOrRush, false, false);
        SkillPrm.ownerCard.SelfBattlePlayer.BattleMgr.OperateMgr.CallOnShowSkillEffect(SkillPrm.ownerCard, parameter.targetCards.ToList());

        return vfx;
    }
}
