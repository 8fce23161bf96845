/*
 * Two filters over the given players' fusion records: one keeps ingredient cards whose
 * FusionedTurn equals the battle manager's current turn, and the other flattens each player's turn
 * fusion card list.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

public class SkillTargetFusionIngredientedThisTurnCardList : ISkillTargetFilter
{
    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        var list = new List<Wizard.Battle.IReadOnlyBattleCardInfo>();
        var battleManager = BattleManagerBase.GetIns();
        // Only the turn number is compared here; whose turn it is is not checked, unlike the
        // destroyed-this-turn filters.
        int turn = battleManager.CurrentTurn;

        // 引数の対象プレイヤー
        list.AddRange(battlePlayerInfos.SelectMany((p) => p.SkillInfoFusionIngredientList
            .Where((pp) => pp.FusionedTurn == turn)));
        return list;
    }
}

public class SkillTargetFusionThisTurnCardList : ISkillTargetFilter
{
    public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
    {
        return battlePlayerInfos.SelectMany((p) => p.SkillInfoTurnFusionCards);
    }
}
