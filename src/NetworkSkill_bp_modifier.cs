/*
 * Tells the target player about a BP change, with the owning card as its source, then lets the
 * base class apply the change and return its effect.
 */
using Wizard.Battle.Common;
// using Wizard.Battle.Define; (no such namespace; nothing here used it)
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class NetworkSkill_bp_modifier : Skill_bp_modifier
{
    public NetworkSkill_bp_modifier(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }

    protected override VfxBase AddBp(BattlePlayerBase target, int value)
    {
        // The notification is sent before the base change is applied.
        target.CallOnAddBp(value, SkillPrm.ownerCard);
        return base.AddBp(target, value);
    }
}
