using System;
using Wizard.BattleMgr;

/// <summary>
/// Ranked/free network battle against a remote player. It tells listeners (the replay recorder)
/// when the battle ends or, once it has ended, its judge request goes out, whichever comes first, with whether this side won.
/// </summary>
public class NetworkStandardBattleMgr : NetworkBattleManagerBase
{
    public event Action<bool> OnBattleFinish;

    public NetworkStandardBattleMgr(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
    {
        // The matching's agent hands this battle the opponent's messages.
        if (Wizard.ToolboxGame.RealTimeNetworkAgent != null)
            Wizard.ToolboxGame.RealTimeNetworkAgent.SetNetworkBattleMgr(this);
    }

    protected override void FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS log, bool isWin = false, bool isNotRetry = false)
    {
        base.FinishBattleSend(log, isWin, isNotRetry);
        // A judge asked while the battle goes on (a recovery asks after a turn end) finishes nothing.
        if (IsBattleEnd)
            RaiseBattleFinish(isWin);
    }

    /// <summary>The battle's own end (a leader's life, a retire) finishes it for the listeners too, once.</summary>
    protected override void FinishBattle(BATTLE_RESULT_TYPE result, FINISH_TYPE finishType)
    {
        base.FinishBattle(result, finishType);
        RaiseBattleFinish(result == BATTLE_RESULT_TYPE.WIN);
    }

    private void RaiseBattleFinish(bool isWin)
    {
        if (OnBattleFinish != null)
        {
            Action<bool> onBattleFinish = OnBattleFinish;
            OnBattleFinish = null;
            onBattleFinish(isWin);
        }
    }
}
