/*
 * Returns the option's banished card for each player entry on its side, but only when its banish
 * place is Field; otherwise the list is empty.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetInplayBanishedCardFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        if (option.BanishedCard == null)
        {
            return list;
        }

        foreach (var b in battlePlayerInfos)
        {
            // A card banished from the hand matches no entry here.
            if (b.IsPlayer == option.BanishedCard.IsPlayer
                && option.BanishedCard.BanishedInfo.Place == BattleCardBase.BanishInfo.BanishPlace.Field)
            {
                list.Add(option.BanishedCard);
            }
        }
        return list;
    }
}
