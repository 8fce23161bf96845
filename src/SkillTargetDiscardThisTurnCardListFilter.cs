/*
 * Collects the given players' discarded cards whose recorded destroy turn and self-turn flag match
 * the battle manager's current turn and self-turn state, skipping NullBattleCard entries.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetDiscardThisTurnCardListFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        var battleManager = BattleManagerBase.GetIns();
        int turn = battleManager.CurrentTurn;
        bool isSelfTurn = battleManager.BattlePlayer.IsSelfTurn;

        // There is no IsDead check here; discarded cards are timed by their DestroyedTurn and
        // IsDestroySelfTurn fields.
        list.AddRange(battlePlayerInfos.SelectMany((p) => p.SkillInfoDiscardedCards.Where((pp) => !(pp is NullBattleCard)
                && pp.DestroyedTurn == turn
                && pp.IsDestroySelfTurn == isSelfTurn)));
        return list;
    }
}
