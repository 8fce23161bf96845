using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Takes the opponent's messages of a realtime battle from the agent and applies them to the
/// battle in the order of their sequence numbers: operations (play, evolve, attack), turn end,
/// retire, and the server's judge result. Messages that arrive early wait until the ones before
/// them came; repeats are dropped.
/// </summary>
public class NetworkBattleReceiver
{
    /// <summary>The server's verdict on a finished battle.</summary>
    public enum RESULT_CODE
    {
        NoResultReceivedYet = -2,
        Error = -1,
        NotFinish = 0,
        NoContest,
        Invalid,
        LifeWin,
        LifeLose,
        DeckoutWin,
        DeckoutLose,
        RetireWin,
        RetireLose,
        DisconnectWin,
        DisconnectLose,
        TurnstartWin,
        TurnstartLose,
        TurnendWin,
        TurnendLose,
        ConsistencyWin,
        ConsistencyLose,
        FirstcardWin,
        FirstcardLose,
        SpecialWin,
        SpecialLose,
        MaxTurnLose,
        Lose,
    }

    /// <summary>The kinds of operation a replay records.</summary>
    public enum ReplayOperationType
    {
        MatchStartDraw, MulliganStart, MulliganEnd, TurnStart, TurnStartFinish, TurnEnd, TurnEndFinish,
        Play, Attack, AttackStart, Evolve, SkillEvolve, Draw, TokenDraw, Discard, Return, DestroyOrBanish,
        Damage, Heal, PowerUp, GainPowerDown, SetPowerDown, AddBp, AddEp, SetEp, AddPp, AddPpTotal,
        CostChange, RemoveCostChange, SpellCharge, Necromance, Metamorphose, SummonCard, SummonToken,
        CreateReservedCard, Select, StartSelect, CancelSelect, CompSelect, StartChoice, CancelChoice,
        CompChoice, StartFusion, SelectFusion, CancelFusion, CompFusion, FusionCardsInfo, UpdateFusionCardInfo,
        Unite, Geton, Getoff, OpenCard, IndexChange, ChangeAffiliation, ChangeMaxAttackableCount,
        ChangeWhiteRitualStack, ChantCountChange, AttachSkill, LoseSkill, DepriveBuff, GiveCantActivateFanfare,
        DepriveCantActivateFanfare, AttachedCardInfo, UpdateAttachedCardInfo, ClearDestroyedCardList,
        ClearSideLog, DeckInfo, UpdateDeck, UpdateDeckInfo, UpdateHandInfo, UpdateInplayInfo, UpdateBattleInfo,
        UpdateClassInfoUi, UpdateStatusPanel, StatusPanelInfo, UpdateSkillEffect, UpdateAttackableEffect,
        UpdateAvatarBattleDescInfo, UpdateChoiceBraveButtonEffet, UpdateMyRotationBonus,
        OnChangeUnionBurstAndSkyboundArt, ShowSkillEffect, ShowRepeatSkillEffect, ShowIndependentEffect,
        ShowSkillInductionEffect, ShowWhenPlayEffect, SkillProcessStart, SkillVfxStart, SkillVfxEnd,
        PlayEmotion, SpecialWin, SpecialLose, ShortageDeckWin, ShortageDeckLose, AttachShortageDeckWin,
        BattleFinish,
    }

    /// <summary>The buff lines a replay shows in a card's buff detail.</summary>
    public enum ReplayBuffInfoTextType
    {
        Cost, StatusBuff, Quick, Rush, Killer, Drain, AttackCount, IgnoreGuard, ConsumeEpModifier,
        AllDamageShield, NextDamageShield, SkillDamageShield, SpellDamageShield, AllDamageCut,
        NextDamageCut, SkillDamageCut, DamageClipping,
    }

    public class ReplayBuffInfoLabel
    {
        public ReplayBuffInfoTextType Type { get; private set; }

        public int Value { get; private set; }

        public ReplayBuffInfoLabel(ReplayBuffInfoTextType type, int value)
        {
            Type = type;
            Value = value;
        }
    }

    public const string KEY_SEQUENCE = "seq";
    public const string KEY_RESULT_CODE = "resultCode";

    private readonly NetworkBattleManagerBase _battleMgr;
    private readonly SortedDictionary<int, KeyValuePair<NetworkBattleDefine.NetworkBattleURI, Dictionary<string, object>>> _waiting =
        new SortedDictionary<int, KeyValuePair<NetworkBattleDefine.NetworkBattleURI, Dictionary<string, object>>>();

    /// <summary>The sequence number of the last message applied.</summary>
    public int LastAppliedSequence { get; private set; }

    public bool IsStopped { get; private set; }

    public NetworkBattleReceiver(NetworkBattleManagerBase battleMgr)
    {
        _battleMgr = battleMgr;
    }

    /// <summary>
    /// A message from the agent. With a sequence number it is applied in order (and kept until
    /// its turn); without one it is applied at once. Returns false for a message refused
    /// (stopped, a repeat, or an operation the battle cannot take).
    /// </summary>
    public bool ReceivedMessage(NetworkBattleDefine.NetworkBattleURI uri, bool hasSequenceNumber, Dictionary<string, object> data)
    {
        if (IsStopped)
            return false;
        if (!hasSequenceNumber)
            return Apply(uri, data);
        int seq = Convert.ToInt32(data[KEY_SEQUENCE]);
        if (seq <= LastAppliedSequence || _waiting.ContainsKey(seq))
            return false;
        _waiting.Add(seq, new KeyValuePair<NetworkBattleDefine.NetworkBattleURI, Dictionary<string, object>>(uri, data));
        bool success = true;
        while (_waiting.Count > 0 && _waiting.Keys.First() == LastAppliedSequence + 1)
        {
            var next = _waiting.First();
            _waiting.Remove(next.Key);
            LastAppliedSequence = next.Key;
            success &= Apply(next.Value.Key, next.Value.Value);
        }
        return success;
    }

    /// <summary>Takes no more messages (the battle is over).</summary>
    public void Stop()
    {
        IsStopped = true;
        _waiting.Clear();
    }

    private bool Apply(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> data)
    {
        switch (uri)
        {
            case NetworkBattleDefine.NetworkBattleURI.PlayActions:
                return _battleMgr.ApplyReceivedOperation(() => ApplyPlayAction(data));
            case NetworkBattleDefine.NetworkBattleURI.TurnEnd:
                return _battleMgr.ApplyReceivedOperation(() =>
                    !(_battleMgr.OperateMgr.TurnEndOperation(false) is Wizard.Battle.View.Vfx.NullVfx));
            case NetworkBattleDefine.NetworkBattleURI.Retire:
                if (_battleMgr.BattleEnemy == null)
                    return false;
                _battleMgr.BattleEnemy.SetLose(Wizard.Battle.Player.BattlePlayerBase.LoseReason.Retire);
                _battleMgr.CheckBattleEnd();
                return true;
            case NetworkBattleDefine.NetworkBattleURI.JudgeResult:
                _battleMgr.ReceiveJudgeResult((RESULT_CODE) Convert.ToInt32(data[KEY_RESULT_CODE]));
                return true;
            case NetworkBattleDefine.NetworkBattleURI.Echo:
                _battleMgr.ReceiveEcho();
                return true;
            case NetworkBattleDefine.NetworkBattleURI.OppoDisconnect:
                _battleMgr.NodeErrorToNocontest();
                return true;
            default:
                return true;
        }
    }

    private bool ApplyPlayAction(Dictionary<string, object> data)
    {
        var enemy = _battleMgr.BattleEnemy;
        string operation = (string) data[NetworkBattleSender.KEY_OPERATION];
        var card = FindCard(-Convert.ToInt32(data[NetworkBattleSender.KEY_CARD_INDEX]) - 1);
        if (card == null)
            return false;
        NetworkBattleSender.PlayActionLogMsg += "Receive " + operation + " " + card.Index + " \n";
        List<BattleCardBase> targets = null;
        object targetList;
        if (data.TryGetValue(NetworkBattleSender.KEY_SKILL_TARGETS, out targetList) && targetList != null)
            targets = ((IEnumerable<object>) targetList).Select(i => FindCard(-Convert.ToInt32(i) - 1)).Where(c => c != null).ToList();
        Wizard.Battle.View.Vfx.VfxBase vfx;
        switch (operation)
        {
            case NetworkBattleSender.OPERATION_PLAY:
                vfx = _battleMgr.OperateMgr.PlayCard(card, false, targets);
                break;
            case NetworkBattleSender.OPERATION_EVOLVE:
                vfx = _battleMgr.OperateMgr.EvolutionCard(card, false, targets);
                break;
            case NetworkBattleSender.OPERATION_ATTACK:
                var target = FindCard(-Convert.ToInt32(data[NetworkBattleSender.KEY_TARGET_INDEX]) - 1);
                if (target == null)
                    return false;
                vfx = _battleMgr.OperateMgr.Attack(card, target, false);
                break;
            default:
                return false;
        }
        if (vfx is Wizard.Battle.View.Vfx.NullVfx)
            return false;
        _battleMgr.VfxMgr.RegisterSequentialVfx(vfx);
        return true;
    }

    /// <summary>
    /// A card by the index the opponent sent: as the sender numbers them, its own cards (the
    /// receiver's enemy) count from 0 and the receiver's own cards are negative.
    /// </summary>
    private BattleCardBase FindCard(int receivedIndex)
    {
        bool isEnemyCard = receivedIndex < 0;
        int index = isEnemyCard ? -receivedIndex - 1 : receivedIndex;
        var side = isEnemyCard ? _battleMgr.BattleEnemy : _battleMgr.BattlePlayer;
        if (side == null)
            return null;
        return _battleMgr.GetBattleCardIdx(side.HandCardList.Concat(side.ClassAndInPlayCardList), index);
    }
}
