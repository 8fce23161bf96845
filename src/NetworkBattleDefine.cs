using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The names the client and the realtime (node) server use: the message URIs, the parameter
/// keys and the node's result codes.
/// </summary>
public static class NetworkBattleDefine
{
    public enum NetworkBattleURI
    {
        None = 0,
        InitNetwork,
        InitBattle,
        InitRoomBattle,
        Matched,
        Loaded,
        Retry,
        BattleStart,
        Ready,
        TurnStart,
        PlayActions,
        SelectSkill,
        SelectObject,
        SlideObject,
        Touch,
        Echo,
        Judge,
        JudgeResult,
        TurnEndReady,
        TurnEndActions,
        TurnEnd,
        TurnEndFinal,
        ChatStamp,
        Retire,
        Kill,
        BattleFinish,
        OppoDisconnect,
        Resume,
        RecoveryStart,
        RecoveryEnd,
        Watch,
        ReplayFinish,
        Gungnir,
        Maintenance,
    }

    public enum NetworkParameter
    {
        resultCode,
        result,
        targetUri,
        battleStartDate,
        isSelf,
        stamp,
    }

    /// <summary>Node result codes: Success passes, the rest are errors the client reacts to.</summary>
    public enum ReceiveNodeResultCode
    {
        None = 0,
        Success = 1,
        Different_UUID = 30001,
        RedisReplyError = 30003,
        CurrentBattleError = 30004,
        WatchError = 30005,
        UnmatchedError = 30006,
        RoomCreateError = 30007,
        RoomSetupLock = 30008,
        SwapTimeoutError = 30009,
        FoundRemovedUserErrorSelf = 30201,
        FoundRemovedUserErrorOppo = 30202,
        FoundRemovedUserErrorWatcher = 30203,
        RoomTimeEndError = 30204,
        WatcherInRemovedOwnerRoomError = 30205,
        RoomTornamentOwnTimeEndError = 30206,
        RoomTornamentOppoTimeEndError = 30207,
        BattleFinishTimeEnd = 30208,
        MatchingTimeOut = 30212,
        UnexpectedPhaseError = 30213,
    }

    //! A play action's kind, sent as its "type" (the replay of the server's record reads it).
    public enum PlayActionType
    {
        PLAY_HAND_SELECT,
        EVOLUTION_SELECT,
        PLAY_HAND,
        EVOLUTION,
        ATTACK,
    }

    public enum NetworkCardPlaceState
    {
        None,
    }

    //! Each URI as it goes on the wire: its enum name.
    public static readonly Dictionary<NetworkBattleURI, string> NetworkURINames =
        Enum.GetValues(typeof(NetworkBattleURI)).Cast<NetworkBattleURI>().ToDictionary(u => u, u => u.ToString());

    public static readonly Dictionary<NetworkParameter, string> NetworkParameterNames =
        Enum.GetValues(typeof(NetworkParameter)).Cast<NetworkParameter>().ToDictionary(p => p, p => p.ToString());
}
