/*
 * Returns each given player's class card, in listing order, followed by the owner card fixed at
 * construction.
 */
using System.Collections.Generic;

public class SkillTargetInplaySelfAndClassFilter : ISkillTargetFilter
{
    private readonly Wizard.Battle.IReadOnlyBattleCardInfo _ownerCard;

    public SkillTargetInplaySelfAndClassFilter(Wizard.Battle.IReadOnlyBattleCardInfo ownerCard)
    {
        _ownerCard = ownerCard;
    }

    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var ret = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        foreach (var info in battlePlayerInfos)
        {
            ret.Add(info.SkillInfoClass);
        }
        // The owner is appended whatever players were passed, so passing no players still yields
        // the owner alone.
        ret.Add(_ownerCard);
        return ret;
    }
}
