using System.Collections.Generic;

/// <summary>
/// A computer player: it takes its side's turns, picks its mulligan and skill targets, and,
/// in network battles against the AI, keeps its connection state.
/// </summary>
public interface IEnemyAI
{
    bool IsStackAction { get; }

    bool IsConnectNetwork { get; }

    bool IsAIExecution { get; }

    bool SetUpBattleState(int classId, Wizard.AI_LOGIC_LV logicLv, string deckName, string styleName, string emoteName, int enemyAiID = -1);

    void InitOnGame(BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer);

    void Mulligan(List<BattleCardBase> dstList, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer);

    void ExecuteEnemyAI(bool useWait);

    void StopEnemyAI();

    void TurnEnd();

    void Retire();

    void Disconnect();

    void Reconnect();

    void CleanupStackedAction();

    float CalcFieldAdvantage();
}
