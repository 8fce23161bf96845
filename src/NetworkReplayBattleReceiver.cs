using System.Collections.Generic;

/// <summary>
/// The receiver of a battle rebuilt from recorded messages (a replay, or the recovery of an AI
/// battle): the recorded messages are applied in their sequence order as live ones are. The
/// hand's recorded selections and slides are only counted, since nobody holds the hand.
/// </summary>
public class NetworkReplayBattleReceiver : NetworkBattleReceiver
{
    /// <summary>The recorded messages of kinds the replay does not show.</summary>
    public int SkippedMessageCount { get; private set; }

    public NetworkReplayBattleReceiver(NetworkBattleManagerBase battleMgr) : base(battleMgr)
    {
    }

    /// <summary>The side the replaying handler named for the message (the recorded player's own messages are the player's).</summary>
    protected override bool IsSenderShownAsPlayer(Dictionary<string, object> data)
    {
        return IsPlayerMessage;
    }

    protected override bool ApplyOther(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> data)
    {
        SkippedMessageCount++;
        return base.ApplyOther(uri, data);
    }
}
