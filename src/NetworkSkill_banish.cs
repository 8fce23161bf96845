/*
 * Before running the base banish skill, reports the banish through the owning card's player and
 * marks it as a bounce when the is_open option is true.
 */
using Wizard.Battle.Common;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class NetworkSkill_banish : Skill_banish
{
    public NetworkSkill_banish(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }
    
    public override VfxWithLoading Start(CallParameter callParameter)
    {
        // The option falls back to false when it is absent, so only an explicit true value counts
        // as a bounce.
        var isBounce = OptionValue.GetOption(SkillFilterCreator.ContentKeyword.is_open, SkillFilterCreator.ContentKeyword._false.ToStringCustom()) == SkillFilterCreator.ContentKeyword._true.ToStringCustom();
        // This report is sent before base.Start runs.
        SkillPrm.ownerCard.SelfBattlePlayer.CallOnSkillDestroyOrBanish(SkillPrm.ownerCard, false, isBounce);

        return base.Start(callParameter);
    }
}
