/*
 * Collects the given players' dead cards, first from their necromance zone cards and then from
 * their cemeteries, skipping NullBattleCard entries; the option is unused.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetDestroyedCardListFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        // 死亡済みのカードを探すためにはエリアを指定しないと探す事ができない
        list.AddRange(battlePlayerInfos.SelectMany((p) => p.SkillInfoNecromanceZoneCards
            .Where((pp) => pp.IsDead && !(pp is NullBattleCard))));
        // Cemetery matches are appended after every player's necromance zone matches, not
        // interleaved per player.
        list.AddRange(battlePlayerInfos.SelectMany((p) => p.SkillInfoCemeterys
            .Where((pp) => pp.IsDead && !(pp is NullBattleCard))));
        return list;
    }
}
