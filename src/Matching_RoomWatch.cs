/*
 * Matching used for watching a room battle. FirstSetting starts battle loading at once and marks
 * the game as watch mode. GotoBattle starts a coroutine that waits until the battle manager
 * reports that loading has ended, then marks the agent Prepared and closes the loading screens.
 * Leaving goes to the Room view. No finish task is used, and the real-time network callbacks are
 * cleared instead of being registered.
 */
using UnityEngine;
using System.Collections;
using CallbackDefine;
using CuteRichText;
using System.Collections.Generic;

using Wizard.RoomBattle.Task;
using Cute;
using Wizard;

public class Matching_RoomWatch : Matching{

    public Matching_RoomWatch()
    {
        errorDialogReturnText = Data.SystemText.Get("Battle_0434");
        isDisplayCancelButton = false;
	}

    public override void FirstSetting(int classId, int selDeck, bool isRecovery = false)
	{
		// Recovery is always forced off here, whatever isRecovery is passed in.
		base.FirstSetting(classId, selDeck, false);

		GameMgr.GetIns().IsWatchBattle = true;

		StartBattleLoad();

		// バトル開始のインジケータを閉じるのはバトルロード後
		_matchingTimeCheker.Stop();
	}

	public override void GotoBattle()
	{
		SettingOpponentClassDataAndLoadObject();

		(BattleManagerBase.GetIns() as NetworkBattleManagerBase).IsStopIntervalCheck = false;

		SafeStartBattleCoroutine(GotoBattleAfterLoad());        
		DestroyCoroutineObject();
	}

	IEnumerator GotoBattleAfterLoad()
	{
		// Polls once per frame until a battle manager exists and its SBattleLoad reports
		// isLoadEnd.
		while (BattleManagerBase.GetIns() == null ||
			BattleManagerBase.GetIns().SBattleLoad == null ||
			BattleManagerBase.GetIns().SBattleLoad.isLoadEnd == false)
		{
			yield return null;
		}

		// Prepared is set only when an agent still exists at that point.
		if (ToolboxGame.RealTimeNetworkAgent)
		{
			ToolboxGame.RealTimeNetworkAgent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.Prepared);
		}

		UIManager.GetInstance().OffViewAllOutside(UIManager.ViewScene.Battle);

		Wizard.ToolboxGame.UIManager.CloseInSceneLoadingBattle();
	}

	protected override void GotoHomeScene()
    {
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room);
    }

    /// <summary>
    /// 冗長だがバトル終わるだけだからこれでおｋにする
    /// </summary>
    public override FinishTaskBase GetBattleFinishTask()
    {
        return null;
	}

	
	// RoomWatch用の処理
	public override void SettingRealTimeNetworkEvent()
	{
		// The connect checker calls this after InitNetwork succeeds; clearing these here removes
		// the agent handlers and the checker's error callbacks.
		ToolboxGame.RealTimeNetworkAgent.OnMatchingReceiveUri = null;
		ToolboxGame.RealTimeNetworkAgent.OnEmit = null;
		_matchingNetworkConnectCheker.OnConnectError = null;
		_matchingNetworkConnectCheker.OnTimeoutInitNetwork = null;
    }
}
