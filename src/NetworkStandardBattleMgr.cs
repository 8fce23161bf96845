using System;
using Wizard.BattleMgr;

/// <summary>
/// Ranked/free network battle against a remote player. It tells listeners (the replay recorder)
/// when the battle's judge result goes out, with whether this side won.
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
        if (OnBattleFinish != null)
        {
            Action<bool> onBattleFinish = OnBattleFinish;
            OnBattleFinish = null;
            onBattleFinish(isWin);
        }
    }
}
