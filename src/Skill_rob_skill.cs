/*
 * Inherits all behaviour from SkillBaseCopy and changes only IsRemain, which returns false every
 * time.
 */
using Wizard;
using Wizard.Battle.Ability.Filter;
using Wizard.Battle.Message;
using Wizard.Battle.View.Vfx;

public class Skill_rob_skill : SkillBaseCopy
{
	public Skill_rob_skill(SkillParameter skillPrm, string option)
		: base(skillPrm, option)
	{
	}

    public override bool IsRemain()
    {
        return false;
    }
}
