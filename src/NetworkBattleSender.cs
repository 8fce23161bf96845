using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Sends the player's side of a realtime battle to the opponent: every operation the player's
/// OperateMgr accepts (play, evolve, attack, turn end), the mulligan deal, retire, recovery end
/// and the judge result. Each message is built as URI + parameters and handed to the realtime
/// agent; the last messages are kept so they can be resent.
/// </summary>
public partial class NetworkBattleSender
{
    public enum JUDGE_RESULT_STATUS
    {
        Normal,
        SwapTimeoutError,
        RecoveryError,
        RecoveryBattleFinishToJudge,
        ReplayRetireDiff,
    }

    /// <summary>The kinds of hand data (operations still in progress) the agent sends.</summary>
    public enum HAND_URI_TYPE
    {
        SELECT_SKILL_URI,
        SELECT_OBJECT_URI,
        SLIDE_OBJECT_URI,
        TOUCH_URI,
    }

    public enum SELECT_SKILL_OPERATION
    {
        StartSelect,
        SelectCard,
        CancelSelect,
        CompleteSelect,
        StartChoiceSelect,
        SelectChoiceCard,
        CancelChoiceSelect,
        CompleteChoiceSelect,
        StartFusionSelect,
        SelectFusionIngredient,
        CompleteFusionSelect,
    }

    public enum SLIDE_OBJECT_TYPE
    {
        Hand,
        InPlay,
        Cancel,
    }

    /// <summary>
    /// One message as sent: its URI, a copy of its parameters and the sequence number it went
    /// out after.
    /// </summary>
    public class EmitData
    {
        public string Uri { get; private set; }

        public Dictionary<string, object> Data { get; private set; }

        public int SeqNumber { get; private set; }

        public EmitData(string uri, Dictionary<string, object> data, int seqNumber)
        {
            Uri = uri;
            Data = data;
            SeqNumber = seqNumber;
        }
    }

    public const string KEY_OPERATION = "operation";
    public const string KEY_TYPE = "type";
    public const string KEY_CARD_INDEX = "card_index";
    public const string KEY_TARGET_INDEX = "target_index";
    public const string KEY_SKILL_TARGETS = "skill_targets";
    public const string KEY_STATUS = "status";
    public const string KEY_RESULT = "result";
    public const string OPERATION_PLAY = "play";
    public const string OPERATION_EVOLVE = "evolve";
    public const string OPERATION_ATTACK = "attack";

    private const int MAX_SENT_LOG = 32;

    /// <summary>Trace of the play actions sent and applied, shown in error reports.</summary>
    public static string PlayActionLogMsg = "";

    private readonly NetworkBattleManagerBase _battleMgr;
    private readonly List<EmitData> _sentList = new List<EmitData>();
    private int _sendCount;

    /// <summary>
    /// Where messages go. Set to the realtime agent when it is running; without one the
    /// messages are only kept in SentList.
    /// </summary>
    public Action<NetworkBattleDefine.NetworkBattleURI, Dictionary<string, object>> Emitter { get; set; }

    public bool IsStopped { get; private set; }

    public NetworkBattleSender(NetworkBattleManagerBase battleMgr)
    {
        _battleMgr = battleMgr;
        Emitter = DefaultEmitter();
        _battleMgr.OperateMgr.OnOperate += OnOperate;
    }

    /// <summary>
    /// Sends the player's own accepted operations with the cards they were done to (the chosen
    /// skill targets, the attacked card); the opponent's operations (applied from the receiver)
    /// are not sent back.
    /// </summary>
    private void OnOperate(string operation, BattleCardBase card)
    {
        if (card == null || !card.IsPlayer || _battleMgr.IsApplyingReceivedOperation)
            return;
        switch (operation)
        {
            case OPERATION_PLAY:
            case OPERATION_EVOLVE:
                SendPlayActions(operation, card, _battleMgr.OperateMgr.LastTargets);
                break;
            case OPERATION_ATTACK:
                SendAttack(card, _battleMgr.OperateMgr.LastTargets[0]);
                break;
            case "turn_end":
                SendTurnEnd();
                break;
        }
    }

    public void SendPlayActions(string operation, BattleCardBase card, IEnumerable<BattleCardBase> skillTargets)
    {
        var info = new Dictionary<string, object>
        {
            { KEY_OPERATION, operation },
            { KEY_TYPE, (operation == OPERATION_EVOLVE ? NetworkBattleDefine.PlayActionType.EVOLUTION : NetworkBattleDefine.PlayActionType.PLAY_HAND).ToString() },
            { KEY_CARD_INDEX, card.Index },
        };
        if (skillTargets != null)
            info[KEY_SKILL_TARGETS] = skillTargets.Select(c => (object) IndexOf(c)).ToList();
        PlayActionLogMsg += "Send " + operation + " " + card.Index + " \n";
        Send(NetworkBattleDefine.NetworkBattleURI.PlayActions, info);
    }

    public void SendAttack(BattleCardBase attacker, BattleCardBase target)
    {
        var info = new Dictionary<string, object>
        {
            { KEY_OPERATION, OPERATION_ATTACK },
            { KEY_TYPE, NetworkBattleDefine.PlayActionType.ATTACK.ToString() },
            { KEY_CARD_INDEX, attacker.Index },
            { KEY_TARGET_INDEX, IndexOf(target) },
        };
        PlayActionLogMsg += "Send attack " + attacker.Index + " \n";
        Send(NetworkBattleDefine.NetworkBattleURI.PlayActions, info);
    }

    public void SendTurnEnd()
    {
        Send(NetworkBattleDefine.NetworkBattleURI.TurnEnd, new Dictionary<string, object>());
    }

    /// <summary>The turn is over for good (the battle ended during it).</summary>
    public void SendTurnEndFinal(bool isPlayerTurn)
    {
        Send(NetworkBattleDefine.NetworkBattleURI.TurnEndFinal, new Dictionary<string, object> { { "isSelf", isPlayerTurn } });
    }

    /// <summary>Answers a message of the opponent (its sequence number and what it was about).</summary>
    public void SendEcho(Dictionary<string, object> receivedData)
    {
        var info = receivedData != null ? new Dictionary<string, object>(receivedData) : new Dictionary<string, object>();
        Send(NetworkBattleDefine.NetworkBattleURI.Echo, info);
    }

    public void SendRetire()
    {
        Send(NetworkBattleDefine.NetworkBattleURI.Retire, new Dictionary<string, object>());
    }

    /// <summary>The player is ready to start: the mulligan hand is dealt.</summary>
    public void SendDeal()
    {
        Send(NetworkBattleDefine.NetworkBattleURI.Ready, new Dictionary<string, object>());
    }

    public void SendRecoveryEnd()
    {
        Send(NetworkBattleDefine.NetworkBattleURI.RecoveryEnd, new Dictionary<string, object>());
    }

    /// <summary>
    /// Asks the server to judge the battle, with the reason the client ends it and the result
    /// code the client's battle gives.
    /// </summary>
    public void SendJudgeResult(JUDGE_RESULT_STATUS status)
    {
        var info = new Dictionary<string, object>
        {
            { KEY_STATUS, (int) status },
            { KEY_RESULT, (int) _battleMgr.JudgeCurrentFinishStatus() },
        };
        Send(NetworkBattleDefine.NetworkBattleURI.Judge, info);
    }

    /// <summary>
    /// Hand data: what the player is doing with a card before the operation is done.
    /// </summary>
    public void SendHand(HAND_URI_TYPE type, Dictionary<string, object> info)
    {
        Send(HandUris[type], info);
    }

    private static readonly Dictionary<HAND_URI_TYPE, NetworkBattleDefine.NetworkBattleURI> HandUris = new Dictionary<HAND_URI_TYPE, NetworkBattleDefine.NetworkBattleURI>
    {
        { HAND_URI_TYPE.SELECT_SKILL_URI, NetworkBattleDefine.NetworkBattleURI.SelectSkill },
        { HAND_URI_TYPE.SELECT_OBJECT_URI, NetworkBattleDefine.NetworkBattleURI.SelectObject },
        { HAND_URI_TYPE.SLIDE_OBJECT_URI, NetworkBattleDefine.NetworkBattleURI.SlideObject },
        { HAND_URI_TYPE.TOUCH_URI, NetworkBattleDefine.NetworkBattleURI.Touch },
    };

    /// <summary>No more messages go out (the battle is over).</summary>
    public void Stop()
    {
        IsStopped = true;
    }

    /// <summary>
    /// Card index as sent: the opponent's cards are told apart from the sender's own by a
    /// negative index (the opponent's side of the sender is the receiver's own side).
    /// </summary>
    private static int IndexOf(BattleCardBase card)
    {
        return card.IsPlayer ? card.Index : -card.Index - 1;
    }

    private void Send(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> info)
    {
        if (IsStopped)
            return;
        AttachRegistered(uri, info);
        _sendCount++;
        _sentList.Add(new EmitData(NetworkBattleDefine.NetworkURINames[uri], new Dictionary<string, object>(info), _sendCount));
        if (_sentList.Count > MAX_SENT_LOG)
            _sentList.RemoveAt(0);
        if (Emitter == null)
            return;
        if (NetworkBattleManagerBase.IsEchoUri(uri))
            _battleMgr.SendEcho();
        Emitter(uri, info);
    }

    private Action<NetworkBattleDefine.NetworkBattleURI, Dictionary<string, object>> DefaultEmitter()
    {
        Action<NetworkBattleDefine.NetworkBattleURI, Dictionary<string, object>> emitter = null;
        GetAgentEmitter(ref emitter);
        return emitter;
    }

    /// <summary>Gives the realtime agent's emit when the agent is part of the program.</summary>
    partial void GetAgentEmitter(ref Action<NetworkBattleDefine.NetworkBattleURI, Dictionary<string, object>> emitter);
}
