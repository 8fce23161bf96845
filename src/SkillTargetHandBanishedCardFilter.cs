/*
 * Returns the option's banished card for each player entry on its side, but only when its banish
 * place is Hand; otherwise the list is empty.
 */
using System.Collections.Generic;
using Wizard.Battle;

public class SkillTargetHandBanishedCardFilter : ISkillTargetFilter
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
            // The place test does not depend on b, so either every same-side entry adds the card
            // or none does.
            if (b.IsPlayer == option.BanishedCard.IsPlayer
                && option.BanishedCard.BanishedInfo.Place == BattleCardBase.BanishInfo.BanishPlace.Hand)
            {
                list.Add(option.BanishedCard);
            }
        }

        return list;
    }
}
