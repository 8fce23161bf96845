using System.Collections.Generic;

/// <summary>
/// Messages handed on again by a recovery or a watched/recorded replay: which side sent them and
/// the messages a recovery skips, of which the latest still matters at its end.
/// </summary>
public partial class NetworkBattleReceiver
{
    private readonly Dictionary<NetworkBattleDefine.NetworkBattleURI, Dictionary<string, object>> _latestRecoveryExceptInfo =
        new Dictionary<NetworkBattleDefine.NetworkBattleURI, Dictionary<string, object>>();

    private readonly List<NetworkBattleDefine.NetworkBattleURI> _recoveryExceptUriOrder = new List<NetworkBattleDefine.NetworkBattleURI>();

    /// <summary>True when the message being applied was sent by the player's own side.</summary>
    public bool IsPlayerMessage { get; private set; }

    /// <summary>The watch or replay handler that handed on the message being applied (null in a recovery).</summary>
    public Wizard.RoomMatch.WatchDataHandler MessageDataHandler { get; private set; }

    /// <summary>
    /// A message handed on again, with the side that sent it and the handler that replays it.
    /// With isSupersedeSkipped an applied message makes an older skipped one of its kind void.
    /// </summary>
    public bool ReceivedMessage(NetworkBattleDefine.NetworkBattleURI uri, bool hasSequenceNumber, Dictionary<string, object> data, bool isPlayer,
        Wizard.RoomMatch.WatchDataHandler dataHandler, bool isSupersedeSkipped = true)
    {
        IsPlayerMessage = isPlayer;
        MessageDataHandler = dataHandler;
        try
        {
            if (isSupersedeSkipped && _latestRecoveryExceptInfo.Remove(uri))
            {
                _recoveryExceptUriOrder.Remove(uri);
            }
            return ReceivedMessage(uri, hasSequenceNumber, data);
        }
        finally
        {
            IsPlayerMessage = false;
            MessageDataHandler = null;
        }
    }

    /// <summary>
    /// A message a recovery does not replay (stamps, touches, skill picks...): only the latest of
    /// each kind is kept, with the side that sent it.
    /// </summary>
    public void RecordReplayInfoInRecoveryExceptUriList(NetworkBattleDefine.NetworkBattleURI uri, bool hasSequenceNumber, Dictionary<string, object> data, bool isPlayer)
    {
        if (data == null)
        {
            return;
        }
        var info = new Dictionary<string, object>(data);
        info[KEY_RECOVERY_IS_PLAYER] = isPlayer;
        _latestRecoveryExceptInfo[uri] = info;
        _recoveryExceptUriOrder.Remove(uri);
        _recoveryExceptUriOrder.Add(uri);
    }

    /// <summary>
    /// The recovery has caught up: the latest skipped skill pick of the opponent still holds (the
    /// opponent is picking, or done), so it is applied now; then the kept messages are dropped.
    /// </summary>
    public void CheckLatestReplayInfoInRecoveryExceptUriList()
    {
        foreach (NetworkBattleDefine.NetworkBattleURI uri in _recoveryExceptUriOrder)
        {
            Dictionary<string, object> info = _latestRecoveryExceptInfo[uri];
            bool isPlayer = info.TryGetValue(KEY_RECOVERY_IS_PLAYER, out object sender) && sender is bool b && b;
            if (uri == NetworkBattleDefine.NetworkBattleURI.SelectSkill && !isPlayer)
            {
                info.Remove(KEY_RECOVERY_IS_PLAYER);
                ReceivedMessage(uri, false, info);
            }
        }
        _latestRecoveryExceptInfo.Clear();
        _recoveryExceptUriOrder.Clear();
    }

    private const string KEY_RECOVERY_IS_PLAYER = "recoveryIsPlayer";
}
