/*
 * Room-battle version of Matching. SetBattleParameter must be called before DoMatching or
 * GetBattleFinishTask, because both use the deck format and rule to pick among the HOF, Windfall,
 * Avatar, normal and two-pick task classes. The do-matching response is stored as a result kind
 * and a GAME_STATE. OnFinishedDoMatching then either opens an error dialog that leads to a given
 * scene or continues to MatchingInitBattle. _isInitRoomBattle is set once owner state is applied,
 * and it decides whether leaving goes back to the Room view or to My Page. IsStopChangeScene stops
 * that scene change.
 */
using Wizard;
using UnityEngine;
using System;
using CallbackDefine;

using Wizard.RoomBattle.Task;
using Cute;
using Wizard.RoomMatch;

public class Matching_Room : Matching
{
	private BattleParameter _battleParameter;
	private bool _isConvention;
	private bool _isGathering;
	/// <summary>
	/// False until SettingOwnerToMatchingState runs; FirstSetting resets it.
	/// </summary>
	private bool _isInitRoomBattle = false;
	public bool IsStopChangeScene { get; set; }
	
	/// <summary>
	/// Filled by casting the server's battle_state, so 0 to 3 map to WAIT to RESULT in declaration
	/// order.
	/// </summary>
	public enum GAME_STATE
    {
		WAIT,
        LOADING,
        BATTLE,
        RESULT,
    }

	private GAME_STATE _gameState;

    public const int RESULT_CODE_ROOM_NOT_FOUND = 1751;					// ルームに居ない
    public const int RESULT_CODE_GATHERING_NOT_JOIN = 5304;				// 未参加
    public const int RESULT_CODE_GATHERING_EXPIRE = 5311;               // 期間切れ

    public override void FirstSetting(int classId, int selDeck, bool isRecovery = false)
	{
		_isInitRoomBattle = false;
		// This text applies until SettingOwnerToMatchingState switches it back to the
		// constructor's text.
		errorDialogReturnText = Data.SystemText.Get("Battle_0202");
		base.FirstSetting(classId, selDeck, isRecovery);
	}

	public void SetBattleParameter(BattleParameter battleParameter)
    {
		_battleParameter = battleParameter;
    }

    public Matching_Room(bool isConvention, bool isGathering)
    {
		_isConvention = isConvention;
		_isGathering = isGathering;
		errorDialogReturnText = Data.SystemText.Get("Battle_0434");
		isDisplayCancelButton = false;
		IsStopChangeScene = false;
	}

    public override void DoMatching(Action onFinished, int init, DO_MATCHING_LOG log)
    {
        // The init argument is ignored; 0 is always passed to the base and to the task.
        base.DoMatching(onFinished, 0,log);

		RoomBattleDoMatchingTask task;
		if (_battleParameter.DeckFormat == Format.Hof)
		{
			task = new RoomBattleDoMatchingTaskHOF();
		}
		else if (_battleParameter.DeckFormat == Format.Windfall)
		{
			task = new RoomBattleDoMatchingTaskWindFall();
		}
		else if (_battleParameter.DeckFormat == Format.Avatar)
		{
			task = new RoomBattleDoMatchingTaskAvatar(_isGathering);
		}
		else
		{
			// Formats other than Hof, Windfall and Avatar use either the normal room task or the
			// two-pick task, depending on IsNormalMatchingAPI.
			if(RoomConnectController.IsNormalMatchingAPI(_battleParameter))
			{
				task = new RoomBattleDoMatchingTask(_isConvention, _isGathering);
			}
			else
			{
				task = new RoomBattle2PickDoMatchingTask(_battleParameter.TwoPickFormat, _battleParameter.Rule);
			}
		}

		task.SetParameter(selectDeckID, 0, (int)log, true);
        ConnectAPI(task, (error) =>
        {
            // When matching_state is 3009, nothing is stored and onFinished is not called.
            if (Data.RoomBattleMatching.data.matching_state != 3009)
            {
                // battle_state values outside 0 to 3 fall to the default case in
                // OnFinishedDoMatching, which continues to MatchingInitBattle.
                _gameState = (GAME_STATE)Data.RoomBattleMatching.data.battle_state;
                _doMatchingResultKind = (DoMatchingResult)Data.RoomBattleMatching.data.matching_state;
                EventExtension.Call(onFinished);
                RoomBase.IsMatchingFinish = true;
            }
        });
    }

    protected override void OnFinishedDoMatching()
    {
		// NodeJs接続失敗だった場合はスルー
		if (ToolboxGame.RealTimeNetworkAgent == null)
        {
			return;
        }

        // Gathering and room-ID errors show a code-based dialog; any other result is decided by
        // the game state.
        switch (_doMatchingResultKind)
        {
            case DoMatchingResult.RC_BATTLE_MATCHING_NOT_JOINED_GATHERING:
                OpenErrorDialog((int)_doMatchingResultKind, UIManager.ViewScene.MyPage);
                break;
            case DoMatchingResult.RC_BATTLE_MATCHING_GATHERING_BATTLE_END:
                OpenErrorDialog((int)_doMatchingResultKind, UIManager.ViewScene.Gathering);                
                break;
            case DoMatchingResult.RC_BATTLE_MATCHING_NOT_ROOM_ID:
				OpenErrorDialog((int)_doMatchingResultKind, UIManager.ViewScene.Gathering);
                break;
            default:
                switch (_gameState)
                {
                    case GAME_STATE.LOADING:
                        ErrorDialogWithReturn(Data.SystemText.Get("Battle_0401"), Data.SystemText.Get("Battle_0411"), Data.SystemText.Get("Common_0132"));
                        break;
                    case GAME_STATE.BATTLE:
                        ErrorDialogWithReturn(Data.SystemText.Get("Battle_0402"), Data.SystemText.Get("Battle_0411"), Data.SystemText.Get("Common_0132"));
                        break;
                    case GAME_STATE.RESULT:
                        ErrorDialogWithReturn(Data.SystemText.Get("Battle_0403"), Data.SystemText.Get("Battle_0411"), Data.SystemText.Get("Common_0132"));
                        break;
                    default:
                        // WAIT, or any state not listed above, continues with battle
                        // initialisation.
                        MatchingInitBattle();
                        break;
                }
                break;
        }
    }

    protected override void SettingOwnerToMatchingState()
	{
		_isInitRoomBattle = true;
		errorDialogReturnText = Data.SystemText.Get("Battle_0434");
		base.SettingOwnerToMatchingState();

		// For RC_BATTLE_MATCHING_IN_BATTLE_PHASE, isOwner keeps its earlier value; any other
		// result opens a return dialog.
		switch (_doMatchingResultKind)
		{
			case DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED_OWNER:
				isOwner = true;
				break;
			case DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED:
				isOwner = false;
				break;
            case DoMatchingResult.RC_BATTLE_MATCHING_IN_BATTLE_PHASE:
                break;
            default:
				ErrorDialogWithReturn(Data.SystemText.Get("Battle_0404"), Data.SystemText.Get("Error_0002"), Data.SystemText.Get("Common_0132"));
				break;
		}
	}

	protected override NetworkBattleDefine.NetworkBattleURI GetInitBattleUri()
	{
		return NetworkBattleDefine.NetworkBattleURI.InitRoomBattle;
	}

	protected override void GotoHomeScene()
	{
		RoomBase.IsMatchingFinish = false;
		// 呼べる状態か調べる
		var isInitRoomBattle = _isInitRoomBattle;
		// When IsStopChangeScene is true, no scene change happens, but IsMatchingFinish is still
		// reset.
		if (IsStopChangeScene == false)
		{
			var param = new UIManager.ChangeViewSceneParam();
			param.OnChange = () =>
			{
				UIManager.GetInstance().CloseInSceneLoadingBattle();
			};
			// Once the room battle was initialised, leaving goes back to the Room view; before
			// that, it goes to My Page with the card motion cut.
			if (isInitRoomBattle)
			{
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room, param);
			}
			else
			{
				param.IsCutCardMotion = true;
				param.OnFinishChangeView = () =>
				{
					UIManager.GetInstance().CloseInSceneLoadingMatching();
					UIManager.GetInstance().CloseInSceneLoadingBattle();
				};
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
			}
		}
	}

	protected override void GotoDeckSelectScene()
	{
		GotoHomeScene();
	}

	public override FinishTaskBase GetBattleFinishTask()
	{
		// デッキフォーマットで処理を分ける
		if (_battleParameter.DeckFormat == Format.Hof)
		{
			return new RoomBattleFinishTaskHOF();
		}
		else if (_battleParameter.DeckFormat == Format.Windfall)
		{
			return new RoomBattleFinishTaskWindFall();
		}
		else if (_battleParameter.DeckFormat == Format.Avatar)
		{
			return new RoomBattleFinishTaskAvatar(_isGathering);
		}
		
		if (RoomConnectController.IsNormalMatchingAPI(_battleParameter))
		{
			return new RoomBattleFinishTask(_isConvention, _isGathering);
		}
		else
		{
			return new RoomBattle2PickFinishTask(_battleParameter.TwoPickFormat, _battleParameter.Rule);
		}
	}

	/// <summary>
	/// Builds a single OK-button dialog whose button runs ReturnScene; the isFailedInitNetwork
	/// argument does not change the dialog.
	/// </summary>
	protected override void ErrorDialog(string text, string title, bool isFailedInitNetwork)
	{
		var dialog = CreateDialogBase();
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(title);
		dialog.SetText(text);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetButtonText(errorDialogReturnText);
		dialog.SetFadeButtonEnabled(false);
		dialog.SetPanelDepth(5400);
		dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
		EventDelegate def = new EventDelegate(ReturnScene);
		dialog.SetButtonDelegate(def);
	}

    public override void TimeOutAction(string log, bool isInitNetworkFailed)
    {
        // Every branch ends at the title dialog; only the message text and the trace log differ.
        if (!_goTitleOnTimeout && _isGathering)
        {
            ErrorDialogGoToTitle(Data.SystemText.Get("Battle_0508"), Data.SystemText.Get("Battle_0412"));
            return;
        }

        if (_goTitleOnTimeout && !_receivedMatchingTimeout)
        {
            ErrorDialogGoToTitle(Data.SystemText.Get("Battle_0508"), Data.SystemText.Get("Battle_0412"));
            return;
        }

        // タイトルに戻す
        LocalLog.AccumulateLastTraceLog("TimeOutAction " + log);
        ErrorDialogGoToTitle(Wizard.Data.SystemText.Get("Error_0006"), Wizard.Data.SystemText.Get("ErrorHeader_0006"));
    }

    public override void GotoBattle()
    {
        base.GotoBattle();
        // Set after the base GotoBattle has run.
        RoomConnectController.IsAlreadyStartBattle = true;
    }

    private void OnPushErrorDialogButton(UIManager.ViewScene scene)
    {
        // Read before the network agent is destroyed; it decides both whether views are hidden and
        // whether battle cleanup runs.
        var isMatchingDataReady = GetMatchingDataReady();

        // マッチング設定用データが存在しなければ
        if (false == isMatchingDataReady)
        {
            if (isOffViewAllEnable)
            {
                UIManager.GetInstance().OffViewAll();
            }
        }

        // エラーは即切断で落とす
        ToolboxGame.DestroyNetworkAgent();
        // With matching data ready and a battle controller present, BattleEndCoroutin runs first
        // and the scene changes from its callback.
        if (isMatchingDataReady && GameMgr.GetIns().GetBattleCtrl() != null)
        {
            UIManager.GetInstance().StartCoroutine(BattleEndCoroutin(() =>
            {
                UIManager.GetInstance().ChangeViewScene(scene);
            }));
        }
        else
        {
            UIManager.GetInstance().ChangeViewScene(scene);
        }
    }

    /// <summary>
    /// 呼ぶとダイアログが開いて、ボタンを押すと指定シーンに戻る
    /// </summary>
    private void OpenErrorDialog(int errorCode, UIManager.ViewScene scene)
    {
        DialogBase dialog = CreateDialogBase();
        Wizard.ErrorDialog.Dialog.Setup(dialog, errorCode.ToString());
        dialog.SetPanelDepth(5400);
        dialog.onPushButton1 = () =>
        {
            OnPushErrorDialogButton(scene);
        };

        // The timeout checker is stopped here, so a matching timeout cannot be reported while this
        // dialog is open.
        _matchingTimeCheker.Stop();
    }
}
