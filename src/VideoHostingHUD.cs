/*
 * Drives the recording/live-publishing HUD from two values: a mode (Null, Recording, Publishing)
 * and a status (Idle, Playing, Pause). Init sets the mode, and the public On* callbacks or a
 * system-state read set the status. Each change re-applies both the pulsing status popup and the
 * play/setting buttons. Update pulses the popup's alpha and runs any requested system-state read.
 * The play button hands off to VideoHostingManager after a short delay, and the setting button
 * opens a mode-specific menu.
 */
using UnityEngine;

/// <summary>
/// ニコ生のHUD管理クラス（ゲームから利用ための）
/// </summary>
public class VideoHostingHUD : MonoBehaviour
{
	static readonly string SETTING_BUTTON_SPRITENAME_PUB_OFF = "icon_nico_off";
	static readonly string SETTING_BUTTON_SPRITENAME_PUB_ON = "icon_nico_on";
	
	static readonly string SETTING_BUTTON_SPRITENAME_REC_OFF = "icon_rec_option_off";
	static readonly string SETTING_BUTTON_SPRITENAME_REC_ON = "icon_rec_option_on";

	//ステータスポップアップラベル座標
	static readonly Vector3 STATUSPOPUP_LABEL_POS_PUBLISHING = new Vector3(9.6f, -24.00f, 0);
    static readonly Vector3 STATUSPOPUP_LABEL_POS_RECORDING = new Vector3(29.6f, -24.00f, 0);

    //ステータスポップアップアニメーション定数
    const float DELAY_PLAY_SEC = 0.3f;

    const float STATUSPOPUP_ALPHA_MIN = 0.0f;
    const float STATUSPOPUP_ALPHA_MAX = 1.0f;
    const float STATUSPOPUP_ALPHA_SPEED = 1.0f;
    //コントロールボタンのレイヤー
    public static int CONTROLBUTTON_LAYER_DEFAULT;
    public static int CONTROLBUTTON_LAYER_BATTLE;

    //ステータスポップアップ
    [SerializeField] private UIPanel _statusPopupPanel;
	[SerializeField] private UILabel _statusPopupLabel;
	[SerializeField] private UISprite _statusPopupRecSprite;

    /// <summary>
    /// Current popup alpha and its direction, carried between Update frames by the ping-pong step.
    /// </summary>
    private float _statusPopupAlpha;
    private bool _statusPopupAlphaDown;

    //コントロールボタン
    [SerializeField] private GameObject _controlButtonRoot;
	[SerializeField] private UIButton _playButton;
	[SerializeField] private UILabel _playButtonLabel;
	[SerializeField] private UIButton _settingButton;
	[SerializeField] private UISprite _settingButtonSprite;

    HUDMode _mode;
	HUDStatus _status;

    /// <summary>
    /// Pending delayed-play coroutine, kept so a second tap can cancel it.
    /// </summary>
    Coroutine _coroutine;
    /// <summary>
    /// Non-null only while the recording menu dialog is open; cleared by its OnClose handler.
    /// </summary>
    private DialogBase _menuDialog;

    [SerializeField] private VideoHostingHUDFaceCamera _faceCamera;
	private bool _isInitialized;
    /// <summary>
    /// Set from outside and consumed in the next Update, where it is reset after one read.
    /// </summary>
    private bool _isReqInitFromSystem;         //オーバーレイ表示HUD初期化フラグ（システムからの状態反映用に使用）

    void Awake()
	{
        // コントロールボタンを出しているレイヤー初期化
        CONTROLBUTTON_LAYER_DEFAULT = LayerMask.NameToLayer("Loading");
        CONTROLBUTTON_LAYER_BATTLE = LayerMask.NameToLayer("FrontUI");

        SetControlButtonLayer(CONTROLBUTTON_LAYER_DEFAULT);
    }

    void Start()
    {
        // 再生ボタンのコールバック設定
        _playButton.onClick.Clear();
        _playButton.onClick.Add(new EventDelegate(OnClickButtonPlay));

        // 設定ボタンのコールバック設定
        _settingButton.onClick.Clear();
        _settingButton.onClick.Add(new EventDelegate(OnClickButtonSetting));

        // Both handlers have empty bodies.
        _faceCamera.SetCallBackOnAdjustStart(OnStartAdjustFaceCameraWindow);
        _faceCamera.SetCallBackOnAdjustEnd(OnEndAdjustFaceCameraWindow);

        SetFaceCameraAdjustSwitchEnable(false);

        _isInitialized = true;
    }

    void OnDestroy()
    {
    }

    void Update()
    {
        // ステータスポップアップ更新
        if (_mode != HUDMode.Null)
        {
            UpdatePopup();
        }
                
        if (_isReqInitFromSystem)
        {
            _InitStatusFromSystem();
            _isReqInitFromSystem = false;
        }
    }
    //初期化フラグ取得
    public bool GetInitialized()
    {
        // Ready only when this HUD's Start has run and the face camera reports ready too.
        return (_isInitialized && _faceCamera.GetInitialized());
    }
    //オーバーレイ表示HUD初期化フラグセット 
    public void SetReqInitFromSystem(bool isReq)
    {
        _isReqInitFromSystem = isReq;
    }
    //システム側を参照してHUDのステータス初期化
    private void _InitStatusFromSystem()
    {
        // Stays Idle unless something is active; publishing is checked first, so it wins if both
        // report active.
        HUDStatus status = HUDStatus.Idle;
        // システム側の状態を参照し初期化
        if (SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising())
        {   // 配信中
            status = SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublishingPause() ? HUDStatus.Pause
                                                                                              : HUDStatus.Playing;
        }
        else if (SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording())
        {   // 録画中
            status = SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecordingPause() ? HUDStatus.Pause
                                                                                             : HUDStatus.Playing;
        }
        _SetStatus(status); // HUDステータスの反映
        VideoHostingUtil.FaceCameraAdjustSwitch();  // ON/OFF切り替えボタンのステータス化	
    }
    public void Init(HUDMode mode)
	{
		_mode = mode;
        // Uses whatever status is already stored, which is Idle (value 0) until a status is first
        // set.
        ChangeControlPopupStatus(_mode, _status);
        ChangeControlButtonStatus(_mode, _status);
        
        _faceCamera.Init();
		_faceCamera.ResetFaceCameraWindow();
	}
	private void _SetStatus(HUDStatus status)
	{
		_status = status;
        ChangeControlPopupStatus(_mode, _status);
        ChangeControlButtonStatus(_mode, _status);
	}
	public bool IsSettingMenuDialogOpen()
	{
		// Only the recording menu is tracked; the publishing menu opened through the manager never
		// sets this.
		return (null != _menuDialog);
	}
	public void CloseSettingMenuDialog()
	{
		if (null != _menuDialog)
		{
            // The reference is not cleared here; only OnCloseRecordingMenu resets it.
            _menuDialog.Close();
		}
	}

    //ゲームステートに合わせて表示を切り替える
	private void ChangeControlPopupStatus(HUDMode mode, HUDStatus status)
	{
        // The popup shows only while Playing; both Pause and Idle hide it.
        bool enable = (HUDStatus.Playing == status);
        switch (mode)
		{
			// Null mode only hides the panel and leaves the alpha state as it was.
			case HUDMode.Null:
				_statusPopupPanel.gameObject.SetActive(false);
				break;
			case HUDMode.Recording:
				_statusPopupLabel.transform.localPosition = STATUSPOPUP_LABEL_POS_RECORDING;
				_statusPopupLabel.text = Wizard.Data.SystemText.Get("VideoHosting_0028");
				// Every status change restarts the pulse from fully transparent, fading in.
				_statusPopupPanel.alpha = STATUSPOPUP_ALPHA_MIN;

                _statusPopupAlpha = STATUSPOPUP_ALPHA_MIN;
                _statusPopupAlphaDown = false;

                _statusPopupRecSprite.gameObject.SetActive(true);
                _statusPopupPanel.gameObject.SetActive(enable);
				break;
			case HUDMode.Publishing:
				_statusPopupLabel.transform.localPosition = STATUSPOPUP_LABEL_POS_PUBLISHING;
				_statusPopupLabel.text = Wizard.Data.SystemText.Get("VideoHosting_0029");
                _statusPopupPanel.alpha = STATUSPOPUP_ALPHA_MIN;

                _statusPopupAlpha = STATUSPOPUP_ALPHA_MIN;
                _statusPopupAlphaDown = false;

                _statusPopupRecSprite.gameObject.SetActive(false);
                _statusPopupPanel.gameObject.SetActive(enable);
                break;
		}
	}

	private void ChangeControlButtonStatus(HUDMode mode, HUDStatus status)
	{
		// Null shows neither button. Idle shows only Play, while Playing or Pause shows only
		// Setting.
		bool isPlayButtonShow = ( (mode != HUDMode.Null) && (status == HUDStatus.Idle) );
		bool isSettingButtonShow = ( ( mode != HUDMode.Null ) && (! isPlayButtonShow ) );

		_playButton.gameObject.SetActive( isPlayButtonShow );
		// Greyed whenever the button component is disabled; SetPushEnablePlay toggles that and
		// calls this method again.
		UIManager.SetObjectToGrey(_playButton.gameObject, ! _playButton.enabled);
		_playButtonLabel.text = Wizard.Data.SystemText.Get("VideoHosting_0022");

		// Null mode falls through to the recording sprites, but the button is hidden in that case.
		if (mode == HUDMode.Publishing)
		{
			_settingButtonSprite.spriteName = SETTING_BUTTON_SPRITENAME_PUB_OFF;
			_settingButton.normalSprite     = SETTING_BUTTON_SPRITENAME_PUB_OFF;
			_settingButton.disabledSprite   = SETTING_BUTTON_SPRITENAME_PUB_OFF;
			_settingButton.pressedSprite    = SETTING_BUTTON_SPRITENAME_PUB_ON;
		}
		else
		{
			_settingButtonSprite.spriteName = SETTING_BUTTON_SPRITENAME_REC_OFF;
			_settingButton.normalSprite     = SETTING_BUTTON_SPRITENAME_REC_OFF;
			_settingButton.disabledSprite   = SETTING_BUTTON_SPRITENAME_REC_OFF;
			_settingButton.pressedSprite    = SETTING_BUTTON_SPRITENAME_REC_ON;
		}
		_settingButton.gameObject.SetActive( isSettingButtonShow );
		UIManager.SetObjectToGrey(_settingButton.gameObject, ! _settingButton.enabled);
	}

    //再生ボタンや、設定ボタンがおいてるレイヤーを指定
    public void SetControlButtonLayer(int layer)
    {
        MotionUtils.SetLayerAll(_controlButtonRoot, layer);
    }

    //Playボタンのタップ許可
    public void SetPushEnablePlay(bool isEnable)
    {
        // Refreshes only on an actual change.
        if (_playButton.enabled != isEnable)
        {
            _playButton.enabled = isEnable;
            ChangeControlButtonStatus(_mode, _status);  // ボタンの画像を反映
        }
    }
    //設定ボタンのタップ許可
    public void SetPushEnableSetting(bool isEnable)
    {
        if (_settingButton.enabled != isEnable)
        {
            _settingButton.enabled = isEnable;
            ChangeControlButtonStatus(_mode, _status);  // ボタンの画像を反映
        }
    }

    #region Popup

    //ステータスポップアップ更新
    private void UpdatePopup()
    {
        // 一定の速さでアルファ値を上下させる
        if (UpdatePingPongByDeltaTime(ref _statusPopupAlpha, STATUSPOPUP_ALPHA_MIN, STATUSPOPUP_ALPHA_MAX, STATUSPOPUP_ALPHA_SPEED, _statusPopupAlphaDown))
        {
            // Reverses direction on the frame the alpha is clamped at a limit.
            _statusPopupAlphaDown = !_statusPopupAlphaDown;
        }
        _statusPopupPanel.alpha = _statusPopupAlpha;
    }

    //アルファ値を最大値と最小値の間で Ping-Pong させる
    private static bool UpdatePingPongByDeltaTime(ref float val, float min, float max, float speed, bool isdown)
    {
        // 上下の判定
        bool wasReverse = false;

        if (isdown)
        { // val を減らす
            // Steps by fixedDeltaTime although it is called from Update. With speed 1 and a
            // fixedDeltaTime of 0.02, each frame adds 0.02, so a full fade takes 50 frames.
            val -= speed * Time.fixedDeltaTime;
            // Any overshoot is dropped. A value landing exactly on the limit does not reverse
            // until the next step passes it.
            if (val < min)
            { // 最小値以下になったら 最小値にして符号反転
                val = min;
                wasReverse = true;
            }
        }
        else
        { // val を増やす
            val += speed * Time.fixedDeltaTime;
            if (val > max)
            { // 最大値以上になったら 最大値にして符号反転
                val = max;
                wasReverse = true;
            }
        }
        return wasReverse;
    }
    #endregion

    #region FaceCamera

    // 顔出し窓位置調整メソッド群
    public void InitFaceCameraAdjust()
    {
        _faceCamera.Init();
    }

    public void EndFaceCameraAdjust()
    {
        _faceCamera.EndAdjustFaceCameraWindow();
    }
    public void SetFaceCameraAdjustSwitchEnable(bool isEnable)
    {
        _faceCamera.SetAdjustSwitchEnable(isEnable);
    }
    public bool GetFaceCameraAdjustSwitchEnable()
    {
        return _faceCamera.GetAdjustSwitchEnable();
    }
    public Transform GetFaceCameraWindowLocator()
    {
        return _faceCamera.GetWindowLocator();
    }

    #endregion

    #region Callback

    // ゲーム操作有効にタイミング調整
    void _DelayPlay()
    {
        // Closes the loading indicator that OnClickButtonPlay opened.
        UIManager.GetInstance().closeInSceneCenterLoading(true);

        // 配信開始（このタイミングで顔出し窓を表示にする。）
        if (HUDMode.Recording == _mode)
        {   // 録画のときは非表示
            // 顔出し窓非表示
            SingletonMonoBehaviour<VideoHostingManager>.instance.SetFaceCameraWindowVisible(false);
            // 録画開始
            SingletonMonoBehaviour<VideoHostingManager>.instance.StartRecording();
        }
        else
        {   // 生放送のときは表示
            // 顔出し窓表示
            SingletonMonoBehaviour<VideoHostingManager>.instance.SetFaceCameraWindowVisible(true);
            // 生放送開始
            SingletonMonoBehaviour<VideoHostingManager>.instance.StartPublishing();
        }
    }

    private void OnClickButtonPlay()
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        // 操作有効遅延処理停止
        if( _coroutine != null )
        {
            // A repeated tap within the delay restarts it, so only one start is issued.
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        // ローディングを出しておく
        UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
        // システム側の処理を実行するタイミングを微調整
        _coroutine = StartCoroutine(Timer.DelayMethod(DELAY_PLAY_SEC, _DelayPlay));
    }

    private void OnClickButtonSetting()
    {
        // ゲームオーバー画面で、設定メニューを1重に表示しないように対策
        if (IsSettingMenuDialogOpen())
        {
            // Returns before the sound, so a repeated tap does nothing.
            return;
        }

        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

        // ここからモードによって挙動が異なる処理
        if (HUDMode.Recording == _mode)
        {   // 録画中設定メニュー表示
            // 「設定画面オープン時は自動で一時停止する」設定がONの場合は録画中でも一時停止を行います。
            if (VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.RecordPauseInMenu))
            {
                VideoHostingUtil.AutoPauseRecording(false);
            }

            _menuDialog = Wizard.Dialog.Setting.SettingBase.CreateDialog(Wizard.Dialog.Setting.SettingBase.Type.VIDEOHOSTING_MENU_RECORD);
            _menuDialog.SetTitleLabel(Wizard.Data.SystemText.Get("VideoHosting_0047"));
            // Lets the reference drop back to null when the dialog closes, which re-enables this
            // button.
            _menuDialog.OnClose += OnCloseRecordingMenu;
        }
        else
        {   // 放送中設定メニュー
            SingletonMonoBehaviour<VideoHostingManager>.instance.ShowPublishingMenu();
        }
    }

    private void OnCloseRecordingMenu()
    {
        _menuDialog = null;
    }

    private void OnStartAdjustFaceCameraWindow()
    {
    }

    private void OnEndAdjustFaceCameraWindow()
    {
    }

    //放送系シーケンス
    public void OnStartRecording()
    {
        // Starting and resuming both map to Playing, pausing to Pause, and finishing to Idle.
        _SetStatus(HUDStatus.Playing);
    }

    public void OnFinishRecording()
    {
        _SetStatus(HUDStatus.Idle);
    }

    public void OnPauseRecording()
    {
        _SetStatus( HUDStatus.Pause );
    }

    public void OnResumeRecording()
    {
        _SetStatus(HUDStatus.Playing);
    }

    public void OnStartPublishing()
    {
        _SetStatus(HUDStatus.Playing);
    }

    public void OnFinishPublishing()
    {
        _SetStatus( HUDStatus.Idle );
        // Only finishing a publish also disables the face-camera adjust switch.
        SetFaceCameraAdjustSwitchEnable(false);
    }

    public void OnPausePublishing()
    {
        _SetStatus(HUDStatus.Pause);
    }

    #endregion

    /// <summary>
    /// Null is 0, the field default, so the mode stays Null until Init is called.
    /// </summary>
    public enum HUDMode
    {
        Null = 0,
        Recording = 1,
        Publishing = 2,
    }

    public enum HUDStatus
    {
        Idle = 0,
        Playing = 1,
        Pause = 2,
    }
}
