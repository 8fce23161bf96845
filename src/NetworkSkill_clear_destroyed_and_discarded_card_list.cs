/*
 * Runs the base clearing skill first, then, for each target card, reports through the owning
 * card's player which side had its list cleared, and returns the base effect unchanged.
 */
using System.Linq;
using Wizard.Battle.View.Vfx;

public class NetworkSkill_clear_destroyed_and_discarded_card_list : Skill_clear_destroyed_and_discarded_card_list
{
    public NetworkSkill_clear_destroyed_and_discarded_card_list(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }
    
    public override VfxWithLoading Start(SkillBase.CallParameter parameter)
    {
        var vfx = base.Start(parameter);
        
        // There is one call per target card, so two targets on the same side give two calls with
        // the same flag.
        for (var i = 0; i < parameter.targetCards.Count(); i ++)
        {
            SkillPrm.ownerCard.SelfBattlePlayer.CallOnClearDestroyedCardList(
                parameter.targetCards.ElementAt(i).SelfBattlePlayer.IsPlayer);
        }

        return vfx;
    }
}
