/*
 * Replays a recorded network battle on top of the watch-battle manager, swapping in replay
 * versions of the receiver, setup-card event, operation collection and operate-receive. It adds
 * pause, step-forward and fast-forward buttons whose click handlers set the public flags
 * isStopReplay, isForwardReplay and isSkipReplay. The skip button is built by a coroutine only
 * once the turn-end button exists, so it and its sprite stay null until then. Retiring stops the
 * replay data handler and all battle coroutines, then returns to the scene kept in
 * ReplayBattleInfo, and every result sent carries the recorded win flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.BattleMgr;
using static Wizard.Data;
using Wizard.Replay;

public class NetworkReplayBattleMgr : NetworkWatchBattleMgr
{
	#region UI

    /// <summary>
    /// Toggles pause; its child sprite shows the play icon while paused and the pause icon while
    /// running.
    /// </summary>
    public UIButton StopReplayBtn;
	/// <summary>
	/// 現在のバトル再生状態
	/// </summary>
    public bool isStopReplay { get; set; }

	/// <summary>
	/// Only sets isForwardReplay to true; here it is cleared only by SetActiveReplayButton(false).
	/// </summary>
	public UIButton ReplayForwardBtn;
	/// <summary>
	/// バトルをコマ送りする状態かどうか
	/// </summary>
	public bool isForwardReplay { get; set; }

	public UIButton ReplaySkipBtn;
    /// <summary>
    /// Cached because the skip handler and ResetSkipStatus both swap its sprite name and width.
    /// </summary>
    private UISprite ReplaySkipBtnSprite;
	/// <summary>
	/// バトルの再生速度をスキップした状態かどうか
	/// </summary>
	public bool isSkipReplay { get; private set; }

	/// <summary>
	/// Time.timeScale values: SKIP_SPEED runs Unity game time five times faster than NORMAL_SPEED.
	/// </summary>
	private const int NORMAL_SPEED = 1;
	private const int SKIP_SPEED = 5;
    protected const string PLAY_BUTTON_NAME = "btn_replay_play";
    protected const string PAUSE_BUTTON_NAME = "btn_replay_pause";
    private const string SKIP_BUTTON_NAME = "btn_replay_turn_end";
	private const string NEW_SKIP_BUTTON_NAME = "btn_replay_new";
	private const int REPLAY_SKIP_BUTTON_ICON_WIDTH = 32;
	private const int NEW_REPLAY_SKIP_BUTTON_ICON_WIDTH = 46;

    #endregion

    public ReplayController ReplayController;

    public NetworkReplayBattleMgr(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
    {
        if (ToolboxGame.RealTimeNetworkAgent != null) ToolboxGame.RealTimeNetworkAgent.SetNetworkBattleMgr(this); // the replay's agent hands over the recorded messages when the effects allow
        #region ReplayUI
        
        {
            // The base constructor has already run, so these assignments replace its receiver and
            // setup-card event with replay versions.
            networkReceiver = new NetworkReplayBattleReceiver(this);
            _networkBattleSetupCardEventBase = new NetworkReplayBattleSetupCardEvent(
                this, RegisterActionManager, networkBattleData);
            
            // The prefab is loaded before Get is called on it.
            GameMgr.GetIns().GetPrefabMgr().Load("Prefab/UI/Replay/BtnStopReplay");
            StopReplayBtn = NGUITools.AddChild(UIManager.GetInstance().getCamera().gameObject,
                    GameMgr.GetIns().GetPrefabMgr().
                        Get("Prefab/UI/Replay/BtnStopReplay")).GetComponent<UIButton>();

            // Captured by the click closure below so each toggle can swap the icon.
            var StopReplayBtnSprite = StopReplayBtn.transform.GetChild(0).GetComponent<UISprite>();
            StopReplayBtn.GetComponent<UIAnchor>().uiCamera = GameMgr.GetIns().GetGameObjMgr().GetUIContainerCam();
                    
            // Hidden until SetActiveReplayButton(true).
            StopReplayBtn.gameObject.SetActive(false);
            StopReplayBtn.onClick.Clear();
            StopReplayBtn.onClick.Add(new EventDelegate(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
                // First click: true, so the play icon shows and SetObjectToGrey gets false for the
                // forward button; a second click restores the pause icon and passes true.
                isStopReplay = !isStopReplay;
                if (isStopReplay)
                {
                    StopReplayBtnSprite.spriteName = PLAY_BUTTON_NAME;
                    UIManager.SetObjectToGrey(ReplayForwardBtn.gameObject, false);
                }
                else
                {
                    StopReplayBtnSprite.spriteName = PAUSE_BUTTON_NAME;
                    UIManager.SetObjectToGrey(ReplayForwardBtn.gameObject, true);
                }
            }));

            GameMgr.GetIns().GetPrefabMgr().Load("Prefab/UI/Replay/BtnReplayForward");
            ReplayForwardBtn = NGUITools.AddChild(UIManager.GetInstance().getCamera().gameObject,
                GameMgr.GetIns().GetPrefabMgr().
                    Get("Prefab/UI/Replay/BtnReplayForward")).GetComponent<UIButton>();
            // Anchored to the stop button so it follows that button's position.
            ReplayForwardBtn.GetComponent<UIAnchor>().container = StopReplayBtn.gameObject;
            ReplayForwardBtn.gameObject.SetActive(false);
            ReplayForwardBtn.onClick.Clear();
            ReplayForwardBtn.onClick.Add(new EventDelegate(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
                isForwardReplay = true;
            }));
        }

        // Starts in the playing state, matching the false branch of the stop handler.
        UIManager.SetObjectToGrey(ReplayForwardBtn.gameObject, true);

        #endregion

        // Runs on the UIManager instance because the turn-end button may not exist yet.
        UIManager.GetInstance().StartCoroutine(WaitTillTurnEndUIReady());
    }

    private IEnumerator WaitTillTurnEndUIReady()
    {
        // Polls once per frame; a missing or destroyed Unity object converts to false.
        while (!BattlePlayer.PlayerBattleView.TurnEndBtn)
        {
            yield return null;
        }

        GameMgr.GetIns().GetPrefabMgr().Load("Prefab/UI/Replay/BtnSkipReplay");
        
        // Parented to the turn-end button so it shows alongside it.
        ReplaySkipBtn = NGUITools.AddChild(BattlePlayer.PlayerBattleView.TurnEndButtonUI.GetTurnEndButton(),
            GameMgr.GetIns().GetPrefabMgr().Get("Prefab/UI/Replay/BtnSkipReplay")).GetComponent<UIButton>();
        
        ReplaySkipBtnSprite = ReplaySkipBtn.transform.GetChild(0).GetComponent<UISprite>();
        ReplaySkipBtnSprite.width = GameMgr.GetIns().IsNewReplayBattle ? NEW_REPLAY_SKIP_BUTTON_ICON_WIDTH : REPLAY_SKIP_BUTTON_ICON_WIDTH;
        ReplaySkipBtn.gameObject.SetActive(false);
        ReplaySkipBtn.onClick.Clear();
        ReplaySkipBtn.onClick.Add(new EventDelegate(() =>
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            isSkipReplay = !isSkipReplay;
            if (isSkipReplay)
            {
                ReplaySkipBtnSprite.spriteName = PAUSE_BUTTON_NAME;
                // While skipping, the pause icon is shown at the old width even in a new replay
                // battle.
                ReplaySkipBtnSprite.width = REPLAY_SKIP_BUTTON_ICON_WIDTH;
                Time.timeScale = SKIP_SPEED;
            }
            else
            {
                // Toggling off restores the skip icon, its width and normal speed.
                ResetSkipStatus();
            }
        }));
    }

    /// <summary>
    /// Left empty, so no disconnect check is set up for a replay.
    /// </summary>
    protected override void SetUpDisconnectCheck()
    {
        
    }

    /// <summary>
    /// Needs ReplaySkipBtnSprite, which exists only after WaitTillTurnEndUIReady has built the skip
    /// button.
    /// </summary>
    public void ResetSkipStatus()
    {
        isSkipReplay = false;
        ReplaySkipBtnSprite.spriteName = GameMgr.GetIns().IsNewReplayBattle ? NEW_SKIP_BUTTON_NAME : SKIP_BUTTON_NAME;
        ReplaySkipBtnSprite.width = GameMgr.GetIns().IsNewReplayBattle ? NEW_REPLAY_SKIP_BUTTON_ICON_WIDTH : REPLAY_SKIP_BUTTON_ICON_WIDTH;
        Time.timeScale = NORMAL_SPEED;
    }

    public void SetActiveReplayButton(bool isActive)
    {
        StopReplayBtn.gameObject.SetActive(isActive);
        ReplayForwardBtn.gameObject.SetActive(isActive);
        ReplaySkipBtn.gameObject.SetActive(isActive);

        // Hiding clears pause and step state and resets the icon, so the next show starts in the
        // playing state.
        if (isActive == false)
        {
            isStopReplay = false;
            isForwardReplay = false;
            StopReplayBtn.transform.GetChild(0).GetComponent<UISprite>().spriteName = PAUSE_BUTTON_NAME;
            UIManager.SetObjectToGrey(ReplayForwardBtn.gameObject, true);
        }
    }

	protected override void SetUpRetireEvent()
	{
		BattlePlayer.PlayerBattleView.OnRetire += () =>
		{
			// With no agent the retire event does nothing.
			if(ToolboxGame.RealTimeNetworkAgent == null) { return; }

            ResetSkipStatus();
			// Playback data is stopped and coroutines halted before the agent's replay object is
			// destroyed.
			ReplayController._replayDataHandler.Stop();
			BattleCoroutine.GetInstance().StopAllCoroutines();

			ToolboxGame.RealTimeNetworkAgent.DestroyObj(RealTimeNetworkAgent.DESTROY_OBJECT_LOG.Replay);
		
			// The scene change runs only in the callback, after BattleEnd has finished.
			UIManager.GetInstance().StartCoroutine(GameMgr.GetIns().GetBattleCtrl().BattleEnd(() =>
				{
					// The replay watched its record (Matching_RoomWatch): the watch ends with it.
					GameMgr.GetIns().IsWatchBattle = false;
					UIManager.ViewScene scene = ReplayBattleInfo.ReplayEndBackScene;
					UIManager.ChangeViewSceneParam param = ReplayBattleInfo.ReplayEndBackSceneParam;
					UIManager.GetInstance().ChangeViewScene(scene, param);
				})
			);
		};
	}

	public override void DisposeBattleGameObj()
	{
		base.DisposeBattleGameObj();
        // Time scale is reset here too so a skip in progress does not carry into the next scene.
        ReplayController = null;

		//シーンラスト用リセット
		Time.timeScale = NORMAL_SPEED;
		UnityEngine.GameObject.Destroy(StopReplayBtn.gameObject);
		UnityEngine.GameObject.Destroy(ReplayForwardBtn.gameObject);
	}
	
	/// <summary>
	/// Received operations are wrapped in the replay collection.
	/// </summary>
	protected override NetworkOperationCollectionBase CreateNetworkOperationCollection(NetworkBattleReceiver.ReceiveData receivedData, bool isPlayer)
	{
		return new ReplayOperationCollection(this, OperateMgr, receivedData, networkBattleData, isPlayer);
	}

	public override void ReceiveRetire(bool isWin)
	{
		// Example: a retire with isWin true in a replay recorded as a win sends ReplayRetireDiff;
		// isWin false against that record falls to the base handling.
		if( isWin == ReplayBattleInfo.is_win)
		{
			//自分のリプレイ内容でリタイアの判定が起きてないので相方をだまして終了
			FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS.ReplayRetireDiff, ReplayBattleInfo.is_win);
		}
		else
		{
			//食い違ってるので再生エラー
			base.ReceiveRetire(isWin);
		}
	}

	protected override void FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS log, bool isWin = false, bool isNotRetry = false)
	{
		// The caller's isWin is overwritten, so every result sent from this class carries the
		// recorded outcome.
		isWin = ReplayBattleInfo.is_win;
		base.FinishBattleSend(log, isWin, isNotRetry);
	}

    protected override bool isNetworkOepn()
    {
        // The network is always reported as open for a replay.
        return true;
    }

    protected override OperateReceive CreateOperateReceive()
	{
		return new ReplayOperateReceive(this, RegisterActionManager, OperateMgr, networkBattleData);
	}

    protected override BattlePlayer CreateBattlePlayer()
    {
        // Player and enemy are built from the base camera and background with the inner options
        // builders.
        return new BattlePlayer(this, this._battleCamera, this._backGround, CreatePlayerInnerOptionsBuilder());
    }

    protected override BattleEnemy CreateBattleEnemy()
    {
        return new BattleEnemy(this, this._battleCamera, this._backGround, CreateEnemyInnerOptionsBuilder());
    }
}
