using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Takes the opponent's messages of a realtime battle from the agent and applies them to the
/// battle in the order of their sequence numbers: operations (play, evolve, attack), turn end,
/// retire, and the server's judge result. Repeats are dropped.
/// </summary>
public partial class NetworkBattleReceiver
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

    /// <summary>
    /// The kinds of operation a replay records, stored as their numbers: the recorder writes some
    /// by number (TurnStart 2, AttackStart 17, DepriveBuff 24 ... AttachSkill 56 ... BattleFinish
    /// 89), so the order is fixed.
    /// </summary>
    public enum ReplayOperationType
    {
        MulliganStart, MulliganEnd, TurnStart, TurnStartFinish, TurnEnd, TurnEndFinish, AddPpTotal,
        AddPp, AddBp, AddEp, SetEp, Draw, TokenDraw, CreateReservedCard, Play,
        SummonToken, SummonCard, AttackStart, Attack, CostChange, RemoveCostChange, PowerUp,
        GainPowerDown, SetPowerDown, DepriveBuff, SpellCharge, Damage, Heal, Discard, DestroyOrBanish,
        Evolve, SkillEvolve, Return, StartSelect, Select, CompSelect, CancelSelect, StartChoice,
        CompChoice, CancelChoice, StartFusion, SelectFusion, CompFusion, CancelFusion, ChantCountChange,
        ChangeWhiteRitualStack, Necromance, ChangeMaxAttackableCount, UpdateDeck, IndexChange,
        Metamorphose, Geton, Getoff, Unite, OpenCard, ShowWhenPlayEffect, AttachSkill, ShowSkillEffect,
        ShowSkillInductionEffect, ShowIndependentEffect, ChangeAffiliation,
        OnChangeUnionBurstAndSkyboundArt, ShowRepeatSkillEffect, GiveCantActivateFanfare,
        DepriveCantActivateFanfare, LoseSkill, UpdateHandInfo,
        UpdateInplayInfo, UpdateDeckInfo, UpdateAttachedCardInfo, UpdateFusionCardInfo,
        UpdateStatusPanel, UpdateBattleInfo, UpdateClassInfoUi, UpdateMyRotationBonus,
        UpdateAvatarBattleDescInfo, UpdateAttackableEffect, UpdateChoiceBraveButtonEffet, SkillProcessStart, SkillVfxStart,
        SkillVfxEnd, ClearSideLog, ClearDestroyedCardList, PlayEmotion, AttachShortageDeckWin,
        ShortageDeckWin, ShortageDeckLose, SpecialWin, SpecialLose, BattleFinish, MatchStartDraw,
        // The names the recorder writes its snapshot steps with, for the steps the replay handles:
        FusionCardsInfo = UpdateFusionCardInfo, AttachedCardInfo = UpdateAttachedCardInfo, DeckInfo = UpdateDeckInfo,
        StatusPanelInfo = UpdateStatusPanel, UpdateSkillEffect = UpdateInplayInfo,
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

        public ReplayBuffInfoLabel(ReplayBuffInfoTextType type, int value = 0)
        {
            Type = type;
            Value = value;
        }
    }

    public const string KEY_SEQUENCE = "playSeq";

    private readonly NetworkBattleManagerBase _battleMgr;

    /// <summary>The sequence number of the last message applied.</summary>
    public int LastAppliedSequence { get; private set; }

    public bool IsStopped { get; private set; }

    public NetworkBattleReceiver(NetworkBattleManagerBase battleMgr)
    {
        _battleMgr = battleMgr;
    }

    /// <summary>
    /// A message from the agent, which hands them on in the order of their sequence numbers
    /// ("playSeq"). A message with a number at or below the last applied one is a repeat and is
    /// refused; one without a number is applied at once. Returns false for a message refused
    /// (stopped, a repeat, or an operation the battle cannot take).
    /// </summary>
    public bool ReceivedMessage(NetworkBattleDefine.NetworkBattleURI uri, bool hasSequenceNumber, Dictionary<string, object> data)
    {
        if (IsStopped)
            return false;
        _battleMgr._lastReceivedData = data;
        if (_battleMgr.networkBattleData != null)
            _battleMgr.networkBattleData.SetReceiveData(new ReceiveData(uri, data));
        object seqObj;
        if (hasSequenceNumber && data.TryGetValue(KEY_SEQUENCE, out seqObj))
        {
            int seq = Convert.ToInt32(seqObj);
            if (seq <= LastAppliedSequence)
                return false;
            LastAppliedSequence = seq;
        }
        return Apply(uri, data);
    }

    /// <summary>Takes no more messages (the battle is over).</summary>
    public void Stop()
    {
        IsStopped = true;
    }

    private bool Apply(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> data)
    {
        switch (uri)
        {
            case NetworkBattleDefine.NetworkBattleURI.PlayActions:
                return _battleMgr.ApplyReceivedOperation(() => ApplyPlayAction(data));
            case NetworkBattleDefine.NetworkBattleURI.TurnEnd:
                return _battleMgr.ApplyReceivedOperation(() =>
                    !(_battleMgr.OperateMgr.TurnEndOperation(IsSenderShownAsPlayer(data)) is Wizard.Battle.View.Vfx.NullVfx));
            case NetworkBattleDefine.NetworkBattleURI.Retire:
                if (_battleMgr.BattleEnemy == null)
                    return false;
                // The sender retires (a replay's record holds the player's own retire too).
                (IsSenderShownAsPlayer(data) ? (Wizard.Battle.Player.BattlePlayerBase)_battleMgr.BattlePlayer : _battleMgr.BattleEnemy).SetLose(Wizard.Battle.Player.BattlePlayerBase.LoseReason.Retire);
                _battleMgr.CheckBattleEnd();
                return true;
            case NetworkBattleDefine.NetworkBattleURI.JudgeResult:
                _battleMgr.ReceiveJudgeResult((RESULT_CODE) Convert.ToInt32(data[NetworkBattleDefine.NetworkParameterNames[NetworkBattleDefine.NetworkParameter.result]]));
                return true;
            case NetworkBattleDefine.NetworkBattleURI.SelectSkill:
                return ApplySelectSkill(data);
            case NetworkBattleDefine.NetworkBattleURI.Echo:
                _battleMgr.ReceiveEcho();
                return true;
            case NetworkBattleDefine.NetworkBattleURI.Ready:
                // The sender's mulligan: its hand after it (the sender's own list); the sender is the opponent but to a watcher.
                _battleMgr.VfxMgr.RegisterSequentialVfx(_battleMgr.OperateReceive.ReceiveMulligan(IsSenderShownAsPlayer(data), ReceiveData.ReadIntList(data, KEY_IDX_LIST_OPPO) ?? new List<int>()));
                return true;
            case NetworkBattleDefine.NetworkBattleURI.OppoDisconnect:
                _battleMgr.NodeErrorToNocontest();
                return true;
            default:
                return ApplyOther(uri, data);
        }
    }

    /// <summary>Whether the message's sender is the side shown as the player (a player only hears its opponent, but a recovery hands on its own messages again).</summary>
    protected virtual bool IsSenderShownAsPlayer(Dictionary<string, object> data)
    {
        return IsPlayerMessage;
    }

    /// <summary>
    /// The opponent starts, goes on with, completes or cancels picking skill targets: while it
    /// picks, the player cannot act. The operation is the first entry of the parameter list.
    /// </summary>
    private bool ApplySelectSkill(Dictionary<string, object> data)
    {
        var parameters = data.Values.OfType<List<object>>().FirstOrDefault();
        NetworkBattleSender.SELECT_SKILL_OPERATION operation;
        if (parameters == null || parameters.Count == 0 || parameters[0] == null
            || !Enum.TryParse(parameters[0].ToString(), out operation))
            return false;
        switch (operation)
        {
            case NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteSelect:
            case NetworkBattleSender.SELECT_SKILL_OPERATION.CancelSelect:
            case NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteChoiceSelect:
            case NetworkBattleSender.SELECT_SKILL_OPERATION.CancelChoiceSelect:
            case NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteFusionSelect:
                _battleMgr.IsSkillSelectTiming = false;
                break;
            default:
                _battleMgr.IsSkillSelectTiming = true;
                break;
        }
        return true;
    }

    private bool ApplyPlayAction(Dictionary<string, object> data)
    {
        // The side that sent it: the opponent, but to a watcher the side its sender is shown as.
        bool isSenderPlayer = IsSenderShownAsPlayer(data);
        string operation = (string) data[NetworkBattleSender.KEY_OPERATION];
        var card = FindCard(-Convert.ToInt32(data[NetworkBattleSender.KEY_CARD_INDEX]) - 1, isSenderPlayer);
        if (card == null)
            return false;
        NetworkBattleSender.PlayActionLogMsg += "Receive " + operation + " " + card.Index + " \n";
        List<BattleCardBase> targets = null;
        object targetList;
        if (data.TryGetValue(NetworkBattleSender.KEY_SKILL_TARGETS, out targetList) && targetList != null)
            targets = ((IEnumerable<object>) targetList).Select(i => FindCard(-Convert.ToInt32(i) - 1, isSenderPlayer)).Where(c => c != null).ToList();
        Wizard.Battle.View.Vfx.VfxBase vfx;
        switch (operation)
        {
            case NetworkBattleSender.OPERATION_PLAY:
                vfx = _battleMgr.OperateMgr.PlayCard(card, isSenderPlayer, targets);
                break;
            case NetworkBattleSender.OPERATION_EVOLVE:
                _battleMgr.OperateMgr.BeforeEvolutionCard(card);
                vfx = _battleMgr.OperateMgr.EvolutionCard(card, isSenderPlayer, targets);
                break;
            case NetworkBattleSender.OPERATION_ATTACK:
                var target = FindCard(-Convert.ToInt32(data[NetworkBattleSender.KEY_TARGET_INDEX]) - 1, isSenderPlayer);
                if (target == null)
                    return false;
                vfx = _battleMgr.OperateMgr.Attack(card, target, isSenderPlayer);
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
    /// A card by the index the sender sent: as the sender numbers them, its own cards (the
    /// receiver's enemy, or the side a watcher shows the sender as) are negative and the other
    /// side's count from 0.
    /// </summary>
    private BattleCardBase FindCard(int receivedIndex, bool isSenderPlayer)
    {
        bool isEnemyCard = receivedIndex < 0;
        int index = isEnemyCard ? -receivedIndex - 1 : receivedIndex;
        var side = _battleMgr.GetBattlePlayer(isEnemyCard == isSenderPlayer);
        if (side == null)
            return null;
        var card = _battleMgr.GetBattleCardIdx(side.HandCardList.Concat(side.ClassAndInPlayCardList), index);
        if (card != null || !isEnemyCard)
            return card;
        return RevealEnemyHandCard(side, index);
    }

    /// <summary>
    /// The opponent's hand is hidden: the receiver's guess of it may hold other cards than the
    /// opponent's real hand. A card the opponent uses from its hand that the guess has still in
    /// the deck changes places with a card of the guessed hand (and its view), so both hand and
    /// deck keep their counts.
    /// </summary>
    private BattleCardBase RevealEnemyHandCard(Wizard.Battle.Player.BattlePlayerBase enemy, int index)
    {
        var deck = enemy.DeckCardList;
        var hand = enemy.HandCardList;
        int deckPos = deck.FindIndex(c => c != null && c.Index == index);
        if (deckPos < 0 || hand.Count == 0)
            return null;
        var card = deck[deckPos];
        var replaced = hand[hand.Count - 1];
        hand.RemoveAt(hand.Count - 1);
        replaced.Place = card.Place;
        deck[deckPos] = replaced;
        enemy.MoveToHand(card);
        // The guessed card's view goes back to the deck with it.
        _battleMgr.VfxMgr.RegisterSequentialVfx(Wizard.Battle.View.Vfx.InstantVfx.Create(() =>
        {
            if (enemy.BattleView == null || replaced.BattleCardView == null)
                return;
            enemy.BattleView.HandView.RemoveCardFromView(replaced.BattleCardView);
            replaced.BattleCardView.GameObject.SetActive(false);
        }));
        return card;
    }
}
