/*
 * Skill condition on whether the player's deck holds an even number of cards; the flag says
 * whether an even count must hold or must not.
 */
using System.Linq;
using Wizard;

public class SkillConditionResonance : ISkillConditionChecker
{
    public bool judgeFlg { get; private set; }

    public SkillConditionResonance(string flg)
    {
        this.judgeFlg = flg == "true";
    }

    public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        bool isResonance = IsResonance(playerInfoPair.ReadOnlySelf.SkillInfoDeckCards.Count());

        return isResonance == this.judgeFlg;
    }

    public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return this.IsRight(playerInfoPair, option);
    }

    public static bool IsResonance(int count)
    {
        // Zero counts as even, so an empty deck is resonance, while a deck of 29 is not.
        return count % 2 == 0;
    }
}
