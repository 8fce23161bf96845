/*
 * Sends the end-of-battle request shared by room and multiplayer battles. SendMatchingFinish
 * stores the task and fills it from the battle manager's player and enemy state. It then stores
 * the success callback and starts the network connect coroutine, while failures are only logged.
 * The task and callback fields must be set before StartMatchingFinish runs, since the coroutine
 * call reads both.
 */
using System;
using Cute;
using Wizard;

/// <summary>
/// バトルの終了時の送信処理をまとめたクラス(ルーム、マルチ共通)
/// </summary>
public class BattleFinishSendBase
{
	private FinishTaskBase _finishTaskBase;
	private Action<NetworkTask.ResultCode> _onSuccess;
	private NetworkManager _networkManager;

	private BattleManagerBase _battleMgr;

	public BattleFinishSendBase(BattleManagerBase mgr)
	{
		_networkManager = Toolbox.NetworkManager;
		_battleMgr = mgr;
	}

    public void SendMatchingFinish(FinishTaskBase finishTaskBase, Action<NetworkTask.ResultCode> callbackOnSuccess)
    {
        _finishTaskBase = finishTaskBase;
        SettingFinishBattleParameter(finishTaskBase);

        _onSuccess = callbackOnSuccess;
        StartMatchingFinish();
    }

    private void StartMatchingFinish()
    {
        LocalLog.AccumulateLastTraceLog("StartMatchingFinish");
        BattleCoroutine.GetInstance().StartCoroutine(_networkManager.Connect(_finishTaskBase,
        _onSuccess,
        new Action<NetworkTask.ResultCode>(CallbackOnFailure),
        null, true, false,
        false, true));
    }

    public void CallbackOnFailure(NetworkTask.ResultCode result)
    {
        LocalLog.AccumulateTraceLog("CallbackOnFailure" + result.ToString());
    }

    private void SettingFinishBattleParameter(FinishTaskBase data)
    {
        // 累積計算にいたします。
        var playerEvolvedCount = _battleMgr.BattlePlayer._cumulativeEvolutionCount;
        var opponentEvolvedCount = _battleMgr.BattleEnemy._cumulativeEvolutionCount;

        // The result is 0 when the player's class is dead and 1 otherwise; the enemy's state is
        // not consulted.
        var battleResult = _battleMgr.BattlePlayer.Class.IsDead ? 0 : 1;
        
        // プレイヤーがリタイアしているかをチェック
        var isPlayerRetire = _battleMgr.IsPlayerRetire ? 1 : 0;
        
        var dataMgr = GameMgr.GetIns().GetDataMgr();
        // The class id comes from the global data manager, while the turn is the player's own turn
        // count.
        data.SettingFinishBattleParameter(
            dataMgr.GetPlayerClassId(),
            _battleMgr.BattlePlayer.Turn,
            playerEvolvedCount,
            opponentEvolvedCount,
            battleResult,
            isPlayerRetire);
    }
}
