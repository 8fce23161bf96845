using Wizard.Battle.View.Vfx;

/// <summary>
/// The end of the battle as the screen and the network drive it: a class dies, the game end
/// sequence starts with the winner, the managers stop.
/// </summary>
public abstract partial class BattleManagerBase
{
    /// <summary>
    /// The class of the side is dead (or the side retired): that side loses.
    /// </summary>
    public VfxBase DeadClass(bool isPlayer, FINISH_TYPE finishType)
    {
        var loser = GetBattlePlayer(isPlayer);
        loser.SetLose(finishType == FINISH_TYPE.RETIRE ? BattlePlayerBase.LoseReason.Retire : BattlePlayerBase.LoseReason.Life);
        CheckBattleEnd();
        return NullVfx.GetInstance();
    }

    /// <summary>
    /// The game ends with the player's win (isPlayer) or loss, unless the rules ended it already.
    /// </summary>
    public virtual void InitiateGameEndSequence(bool isPlayer)
    {
        if (IsBattleEnd)
            return;
        FinishBattle(isPlayer ? BATTLE_RESULT_TYPE.WIN : BATTLE_RESULT_TYPE.LOSE, FINISH_TYPE.NORMAL);
    }

    /// <summary>The battle is over: the AI stops thinking.</summary>
    public virtual void FinishBattle()
    {
        if (EnemyAI != null)
            EnemyAI.StopEnemyAI();
        if (PlayerAI != null)
            PlayerAI.StopEnemyAI();
    }

    /// <summary>Starts the turn of the side (a side whose turn it is already is left as it is).</summary>
    public VfxBase StartTurnOf(BattlePlayerBase player)
    {
        if (IsBattleEnd || player == null || player.IsSelfTurn)
            return NullVfx.GetInstance();
        StartTurn(player);
        return NullVfx.GetInstance();
    }
}
