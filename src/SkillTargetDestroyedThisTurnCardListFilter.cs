/*
 * Collects the given players' dead cards destroyed this turn, with necromance zone cards first and
 * then cemeteries. The turn number and self-turn flag are read once from the battle manager, and
 * both must match the card's record.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetDestroyedThisTurnCardListFilter : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        var battleManager = BattleManagerBase.GetIns();
        int turn = battleManager.CurrentTurn;
        bool isSelfTurn = battleManager.BattlePlayer.IsSelfTurn;

        // With CurrentTurn 3 on the self turn, a card destroyed on turn 3 during the other side's
        // turn is excluded.
        list.AddRange(battlePlayerInfos.SelectMany((p) => p.SkillInfoNecromanceZoneCards
            .Where((pp) => pp.IsDead
                && !(pp is NullBattleCard)
                && pp.DestroyedTurn == turn
                && pp.IsDestroySelfTurn == isSelfTurn)));
        list.AddRange(battlePlayerInfos.SelectMany((p) => p.SkillInfoCemeterys
            .Where((pp) => pp.IsDead
                && !(pp is NullBattleCard)
                && pp.DestroyedTurn == turn
                && pp.IsDestroySelfTurn == isSelfTurn)));
        return list;
    }
}
