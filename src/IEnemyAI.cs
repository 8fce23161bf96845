using System.Collections.Generic;

/// <summary>
/// A computer player: it takes its side's turns, picks its mulligan and skill targets, and,
/// in network battles against the AI, keeps its connection state.
/// </summary>
public interface IEnemyAI
{
    bool IsStackAction { get; }

    bool IsConnectNetwork { get; }

    void TurnEnd();

    void Disconnect();

    void Reconnect();

    void CleanupStackedAction();
}
