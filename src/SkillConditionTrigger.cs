/*
 * Skill condition on the owner card captured at construction, comparing its trigger state with the
 * flag rather than reading the player pair passed in.
 */
using System.Linq;
using Wizard;

public class SkillConditionTrigger : ISkillConditionChecker
{
    public bool judgeFlg { get; private set; }
    BattleCardBase ownerCard;

    public SkillConditionTrigger(BattleCardBase ownerCard, string flg)
    {
        judgeFlg = flg == "true";
        this.ownerCard = ownerCard;
    }

    public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        // A card with no Skill_trigger skill fails for either flag value, so "false" does not pass
        // it.
        if(ownerCard.Skills.Where((s)=> s is Skill_trigger).Count() <= 0)
        {
            return false;
        }
        return this.ownerCard.SkillApplyInformation.IsTrigger == this.judgeFlg;
    }

    public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return this.IsRight(playerInfoPair, option);
    }
}
