/*
 * Takes each given player's game-long reanimation records, keeps those whose turn and self-turn
 * flag match the battle manager's current state, and returns their cards.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetReanimatedThisTurnCardListFilter : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        var battleManager = BattleManagerBase.GetIns();
        int turn = battleManager.CurrentTurn;
        bool isSelfTurn = battleManager.BattlePlayer.IsSelfTurn;

        // On the self turn of turn 3, records from turn 3 of the other side's turn are dropped.
        list.AddRange(battlePlayerInfos.SelectMany((p) => p.SkillInfoGameReanimatedCards
            .Where((t) => t.Turn == turn && t.IsSelfTurn == isSelfTurn)
            .Select((t) => t.Card)));
        return list;
    }
}
