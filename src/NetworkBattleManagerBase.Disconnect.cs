/// <summary>
/// The network battle's last steps when the connection is gone for good, and the turn end it
/// tells the server of.
/// </summary>
public partial class NetworkBattleManagerBase
{
    /// <summary>Just before the disconnect loss: the player can touch nothing more and no check runs.</summary>
    protected virtual void BeforeDisconnectLose()
    {
        IsStopIntervalCheck = true;
        ControlDisconnectOffTouchAndView(true);
    }

    /// <summary>
    /// The battle ends as an error the client judged itself (no result from the server): the
    /// server is told first when isSend, then nothing more is sent or received and the player
    /// loses by disconnection.
    /// </summary>
    protected void JudgeErrorDialog(bool isSend)
    {
        if (isSend && !IsNetworkBattleEnd)
            FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS.RecoveryError, false, true);
        JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.Error;
        SettingNetworkBattleEnd();
        if (!IsBattleEnd)
            FinishBattle(BATTLE_RESULT_TYPE.LOSE, FINISH_TYPE.DISCONNECT);
    }

    /// <summary>The player's turn end goes to the server (unless the battle's messages have stopped).</summary>
    protected void SendTurnEndAction()
    {
        if (NetworkSender != null && !IsNetworkBattleEnd)
            NetworkSender.SendTurnEnd();
    }
}
