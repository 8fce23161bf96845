using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The other side's plays from the hand, reflected on this battle: the card is set on the field
/// and played (with the targets and options picked), and the server is answered.
/// </summary>
public class PlayHandCardReflection : NetworkCardReflectionBase
{
    protected readonly NetworkBattleData _networkBattleData;

    public PlayHandCardReflection(BattleManagerBase battleMgr, OperateMgr operateMgr, NetworkBattleData networkBattleData)
        : base(battleMgr, operateMgr)
    {
        _networkBattleData = networkBattleData;
    }

    /// <summary>A card played without targets to pick.</summary>
    protected virtual void PlayMove(BattleCardBase playedCard, bool isPlayer = false, List<int> choiceId = null, bool isChoice = false)
    {
        var vfx = SequentialVfxPlayer.Create(
            _operateMgr.InitSetCard(playedCard, isPlayer, false, false, isChoice),
            _operateMgr.PlayCard(playedCard, isPlayer, null, false, choiceId));
        _battleMgr.VfxMgr.RegisterSequentialVfx(vfx);
        SendEcho(playedCard, NetworkBattleDefine.PlayActionType.PLAY_HAND_SELECT);
    }

    /// <summary>A card played with the targets it picked.</summary>
    protected virtual void PlayActionMove(BattleCardBase receivedCard, List<BattleCardBase> targetCards, bool isPlayer = false, List<int> choiceId = null)
    {
        _battleMgr.VfxMgr.RegisterSequentialVfx(_operateMgr.PlayCard(receivedCard, isPlayer, targetCards, false, choiceId));
        SendEcho(receivedCard, NetworkBattleDefine.PlayActionType.PLAY_HAND_SELECT);
    }

    /// <summary>The server is told the play has been reflected.</summary>
    protected virtual void SendEcho(BattleCardBase receivedCard, NetworkBattleDefine.PlayActionType actionType)
    {
        var networkBattleMgr = _battleMgr as NetworkBattleManagerBase;
        if (networkBattleMgr == null || receivedCard == null)
            return;
        networkBattleMgr.SendEcho(receivedCard.Index, actionType.ToString(), false, false);
    }

    protected override VfxBase CreateAfterSelectVfx(BattleCardBase actingCard, List<int> selectedChoiceCardIds, bool isPlayer, bool isChoiceBrave)
    {
        return _operateMgr.PlayCard(actingCard, isPlayer, _selectedCards, false, selectedChoiceCardIds, false, isChoiceBrave);
    }
}
