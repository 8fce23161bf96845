/*
 * Builds one list holding, for each given player in order, that player's class and in-play cards
 * followed by their hand cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SkillTargetInplayAndHandFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var ret = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        for (int i = 0; i < battlePlayerInfos.Count(); i++)
        {
            var info = battlePlayerInfos.ElementAt(i);
            // With two players, the result reads P1 in-play, P1 hand, P2 in-play, P2 hand, rather
            // than all in-play cards first.
            ret.AddRange(info.SkillInfoClassAndInPlayCards);
            ret.AddRange(info.SkillInfoHandCards);
        }
        return ret;
    }
}
