using System;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Applies what the other end tells of a side's operations: plays from the hand and operations
/// in play (each side has its reflections of the steps), the deal and the mulligans.
/// </summary>
public class OperateReceive
{
    protected readonly NetworkBattleManagerBase _battleMgr;
    protected readonly RegisterActionManager _registerActionManager;
    protected readonly OperateMgr _operateMgr;
    protected readonly NetworkBattleData _networkBattleData;

    private readonly Dictionary<bool, PlayHandCardReflection> _playCardActions = new Dictionary<bool, PlayHandCardReflection>();

    /// <summary>The deal: both sides' first hands by card index (the receiver's own, the opponent's).</summary>
    public Action<List<int>, List<int>> OnReceiveDeal;

    public Func<List<int>, VfxBase> OnReceivePlayerMulligan;

    public Func<List<int>, VfxBase> OnReceiveOpponentMulligan;

    public Func<VfxBase> OnEndMulligan;

    public OperateReceive(NetworkBattleManagerBase networkBattleMgr, RegisterActionManager registerCardList, OperateMgr operateMgr, NetworkBattleData networkBattleData)
    {
        _battleMgr = networkBattleMgr;
        _registerActionManager = registerCardList;
        _operateMgr = operateMgr;
        _networkBattleData = networkBattleData;
    }

    protected virtual PlayHandCardReflection CreateNetworkPlayCardAction()
    {
        return new PlayHandCardReflection(_battleMgr, _operateMgr, _networkBattleData);
    }

    protected virtual InPlayCardReflection CreateNetworkInPlayAction()
    {
        return new InPlayCardReflection(_battleMgr, _operateMgr);
    }

    /// <summary>The reflection of the side's plays from the hand (made on first use).</summary>
    public PlayHandCardReflection GetPlayActionsReflection(bool isPlayer)
    {
        PlayHandCardReflection reflection;
        if (!_playCardActions.TryGetValue(isPlayer, out reflection))
            _playCardActions[isPlayer] = reflection = CreateNetworkPlayCardAction();
        return reflection;
    }

    /// <summary>The deal arrived: both first hands are known.</summary>
    public void ReceiveDeal(List<int> selfIdxList, List<int> oppoIdxList)
    {
        if (OnReceiveDeal != null)
            OnReceiveDeal(selfIdxList, oppoIdxList);
    }

    /// <summary>A side's mulligan arrived (the hand after it, by card index).</summary>
    public VfxBase ReceiveMulligan(bool isPlayer, List<int> mulliganAfterCardIndexes)
    {
        if (isPlayer)
            _networkBattleData.isPlayerMulliganEnd = true;
        else
            _networkBattleData.isOppoMulliganEnd = true;
        var handler = isPlayer ? OnReceivePlayerMulligan : OnReceiveOpponentMulligan;
        var vfx = handler != null ? handler(mulliganAfterCardIndexes) : NullVfx.GetInstance();
        if (!_networkBattleData.isPlayerMulliganEnd || !_networkBattleData.isOppoMulliganEnd || OnEndMulligan == null)
            return vfx;
        // The swap is queued before the end is made: the end starts the battle, which queues the first turn's draw, so the
        // swapped-in cards stand in the keep zone while that draw comes to the hand (as the device's replay shows them).
        _battleMgr.VfxMgr.RegisterSequentialVfx(vfx);
        return OnEndMulligan();
    }
}
