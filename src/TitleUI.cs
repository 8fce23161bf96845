/*
 * Runs the title screen. On first start it shows the version and the user ID, builds the title
 * view chosen by the data manager's title ID, and may show a Japanese or Korean guideline overlay
 * before the title BGM plays. Pressing start runs a chain: language selection on first launch,
 * then login, then an optional account-link prompt, then the region update and
 * GameSetup.StartSetup. The menu opens TitleMenu, whose dialogs call back ClearCache or
 * DeleteUserData here. If a flag is saved in PlayerPrefs, a cache clear runs at startup and
 * afterwards presses start automatically.
 */
using Cute;
using Wizard;
using System.Collections;
using UnityEngine;
using Wizard.Title;

public class TitleUI : UIBase
{
    /// <summary>
    /// "0" and "1" select prefabs bundled under Resources. Any other title ID is treated as a
    /// downloaded special title, as IsDownloadTitle shows.
    /// </summary>
    public const string DEFAULT_TITLE_ID = "0";
    
    public const string USE_LOCAL_PREFAB_ID = "1";

	/// <summary>
	/// Used by SetChangeableTitleUI, and again by ClearCacheCore to rebuild the default title once
	/// a downloaded title is removed.
	/// </summary>
	private const string DEFAULT_TITLE_PATH = "Title/NormalTitle/NormalTitle";

	[SerializeField]
	private GameObject BtnTouchStart = null;

	[SerializeField]
	private UILabel VersionIDLabel = null;

	[SerializeField]
	private UILabel UserIDLabel = null;

	[SerializeField]
	private GameObject _userIdRoot = null;

	[SerializeField]
	private UIButton ButtonMenu = null;

	[SerializeField]
	private UILabel ButtonMenuLabel = null;

	[SerializeField]
	private GameObject ButtonMenuObject = null;

	[SerializeField]
	private UIButton ButtonTransfer = null;

	[SerializeField]
	private UILabel ButtonTransferLabel = null;

	[SerializeField]
	private NguiObjs LoginInput = null;

	[SerializeField]
	//韓国風評リスク対策：ガイドライン
	private GameObject _korGuidelineRoot = null;

	[SerializeField]
	private UIPanel _korGuidelineDisplayRootPanel = null;

	[SerializeField]
	private UISprite _korGuidelineBG = null;

	[SerializeField]
	private GameObject _jpnGuidelineRoot = null;

	[SerializeField]
	private UIPanel _jpnGuidelineDisplayRootPanel = null;

	[SerializeField]
	private UISprite _jpnGuidelineBG = null;

	/// <summary>
	/// Seconds the Japanese guideline stays on screen after its fade-in. With
	/// _jpnGuidelineIncludeFadeInOut set, the three 0.5 s fades are subtracted, so 2 s becomes a
	/// 0.5 s hold.
	/// </summary>
	[SerializeField]
	private float _jpnGuidelineDisplayTime = 2f;

	[SerializeField]
	private bool _jpnGuidelineIncludeFadeInOut = false;

	[SerializeField]
	private GameObject _parentTitleView = null;

	[SerializeField]
	private Wizard.SpecialTitleAssetBundle _specialTitle = null;

	//上記以外はアセットバンドルからロードされる
	private GameObject _normalTitle = null;

	/// <summary>
	/// Holds the latest dialog opened by this class. ClearCache and DeleteUserData close it first.
	/// When they are reached from TitleMenu, it is the menu dialog created in ShowMenu.
	/// </summary>
	private DialogBase dia = null;

	/// <summary>
	/// Built in onFirstStart and built again at the end of each cache clear. Its IsRunning property
	/// blocks the buttons and a second setup.
	/// </summary>
	private GameSetup _gameSetup = null;

	// 自動キャッシュクリアの状態
	private bool _isAutoCacheExecution = false;

	// 風評対策リフレッシュコルーチン
	private Coroutine _fadeInCoroutine = null;

	// Steam版で韓国語を使用しているか
	private bool _isSteamKor = false;

	/// <summary>
	/// Assigned in onFirstStart after base.onFirstStart. IsDownloadTitle, SetChangeableTitleUI and
	/// PlayChangeableTitleBGM all read TitleId from it.
	/// </summary>
	private DataMgr _dataManager = null;

	private SoundMgr _soundManager = null;

	private bool IsDownloadTitle
	{
		// For example, a TitleId of "0" or "1" gives false, and any other value such as "5" gives
		// true.
		get { return _dataManager.TitleId != DEFAULT_TITLE_ID && _dataManager.TitleId != USE_LOCAL_PREFAB_ID; }
	}

    /// <summary>
    /// The order matters. The managers must be fetched before SetChangeableTitleUI, _gameSetup must
    /// exist before the buttons can pass IsEnableClickButton, and the auto cache clear runs last,
    /// after the title view and BGM are set up.
    /// </summary>
    public override void onFirstStart()
    {
		// 多言語対応における言語は、以下の2パターンしかない
		// ・韓国語
		// ・それ以外（現状は英語のみ）
		if(CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Kor.ToString())
		{
			// Read by DisplayGuideline to decide whether the Korean guideline is shown.
			_isSteamKor = true;
		}
		else
		{
			_isSteamKor = false;
		}

        string verName = Cute.Toolbox.DeviceManager.GetAppVersionName();

        // Each try block records a tagged trace log. This one, and those around the recovery-file
        // delete, the button texts and the guideline setup, rethrow and abort the start. The base
        // start, title change, setup and button wiring blocks only log and then continue.
        try
        {
            VideoHostingUtil.AutoPausePublishing(true);
            VideoHostingUtil.AutoStopRecording(true);
        }
        catch (System.Exception)
        {
            LocalLog.AccumulateTraceLog("690753 VideoHostingUtil InitializeException");
            throw;
        }

        // シーン切り替え時にアセットを保持しない
        Cute.Toolbox.SceneManager.SceneChangeParameter.KeepAssets = false;

        //バージョン表示
        VersionIDLabel.text = "Ver." + verName;

        //ユーザID表示
        if (Certification.ViewerId > 0)
        {
            // A positive viewer ID means the user is already registered, so the ID is shown.
            SetUserIdLabel(Certification.ViewerId);
        }
        else
        {
            try
            {
                // With no positive viewer ID, any saved battle recovery file is deleted.
                // SetUserIdLabel then clears and hides the ID row.
                Wizard.Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
                SetUserIdLabel(Certification.ViewerId);
            }
            catch (System.Exception)
            {
                LocalLog.AccumulateTraceLog("690753 DeleteRecoveryDataException");
                throw;
            }
        }

        SystemText _text = Data.SystemText;
        try
        {
            ButtonMenuLabel.text = _text.Get("Title_0006");
            ButtonTransferLabel.text = _text.Get("Account_0001");
        }
        catch (System.Exception)
        {
            LocalLog.AccumulateTraceLog("690753 ButtonTextSetException");
            throw;
        }
        try
        {
            base.onFirstStart();
        }
        catch (System.Exception)
        {
            LocalLog.AccumulateTraceLog("690753 BaseFirstStartException");
            //note : 失敗してもいいので、無視
        }

        //GameMgr取得
        GameMgr gmg = GameMgr.GetIns();
        _dataManager = gmg.GetDataMgr();
        _soundManager = gmg.GetSoundMgr();

        // タイトル変更処理
        try
        {
            SetChangeableTitleUI();
        }
        catch (System.Exception)
        {
            LocalLog.AccumulateTraceLog("690753 SetChangeableTitleUIException");
            //note : 失敗してもいいので、無視
        }

        try
        {
            // Hides the game UI container while the title screen is active.
            gmg.GetGameObjMgr().GetUIContainer().SetActive(false);

            Cute.Toolbox.AssetManager.AddNoUnloadAssetGroupName("card_foil"); // カードフォイル系はタイトル以外の場面でも使用する場合がある。よってシーン変更でアセットバンドルをアンロードしないアセット群として登録しておく

            // Built after the asset group is registered and before the buttons are wired, which
            // read IsRunning through IsEnableClickButton.
            _gameSetup = new GameSetup(this);
        }
        catch (System.Exception)
        {
            LocalLog.AccumulateTraceLog("690753 InitializeExeption");
        }

        //イベント登録
        try
        {
            // Assigning onClick replaces any earlier handler on these objects instead of adding
            // one.
            UIEventListener.Get(this.BtnTouchStart.gameObject).onClick = OnClickStartButton;
            UIEventListener.Get(this.ButtonMenu.gameObject).onClick = OnClickMenuButton;
            UIEventListener.Get(this.ButtonTransfer.gameObject).onClick = OnClickTransferButton;
        }
        catch (System.Exception)
        {
            LocalLog.AccumulateTraceLog("690753 ButtonCallBackException");
        }

        // タイトルBGMを流す(ロードする)
        // ※ガイドラインが表示されている際は、ガイドラインのBGMが再生中なので、こちらの処理はガイドライン表示が終わった後に実施
        if (!DisplayGuideline())
        {
            // When a guideline is shown, EndGuideline plays the title BGM once the guideline panel
            // has faded out.
            PlayChangeableTitleBGM();
        }

        UIManager.GetInstance().CreatFadeOpen(null);

        // キャッシュクリアチェック
        if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.AUTO_CACHE_CLEAR_FLAG))
        {
            // The flag is cleared before the clear starts, so one saved flag triggers exactly one
            // automatic clear.
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.AUTO_CACHE_CLEAR_FLAG, false);
            _isAutoCacheExecution = true;
            // _isAutoCacheExecution blocks the buttons until StartCleanCache finishes, and it
            // makes that method start the game instead of showing a result dialog.
            ClearCache();
        }
    }

    /// <summary>
    /// ユーザIDラベルセット&UserIDの表示の切り替え
    /// </summary>
    /// <param name="id"></param>
    private void SetUserIdLabel(int id)
    {
        if (id > 0)
        {
            // "{0:#,0}" inserts group separators and Replace turns commas into spaces. For
            // example, 1234567 becomes "ID: 1 234 567" before it goes to GetUserIDHidden.
            UserIDLabel.text = VideoHostingUtil.GetUserIDHidden(string.Format("ID: {0:#,0}", id).Replace(",", " "));
        }
        else
        {
            UserIDLabel.text = "";
        }

        // The ID row is visible only for positive IDs, which matches the label text chosen above.
        _userIdRoot.SetActive(id > 0);
    }

    /// <summary>
    /// 現在のタイトルIDに応じたBGMを再生する
    /// </summary>
    private void PlayChangeableTitleBGM()
    {
        switch (_dataManager.TitleId)
        {
            case DEFAULT_TITLE_ID:
                _soundManager.PlayBGM(Bgm.BGM_TYPE.TITLE);
                break;
            case USE_LOCAL_PREFAB_ID:
                _soundManager.PlayBGM(Bgm.BGM_TYPE.TITLE_SPECIAL_1);
                break;
            default:
                // A downloaded title plays its own BGM through _specialTitle.
                _specialTitle.PlayBGM();
                break;
        }
    }

    /// <summary>
    /// 現在のタイトルIDに応じた、タイトルを表示する
    /// </summary>
    private void SetChangeableTitleUI()
    {
        switch (_dataManager.TitleId)
        {
            case DEFAULT_TITLE_ID:
                // Only the default title is kept in _normalTitle. ClearCacheCore checks that field
                // to know whether the default view must be rebuilt.
                _normalTitle = InitializeLocalPrefabTitle(DEFAULT_TITLE_PATH);
                break;
            case USE_LOCAL_PREFAB_ID:
                InitializeLocalPrefabTitle("Title/SpecialTitle1/SpecialTitle1");
                break;
            default:
                _specialTitle.Initialize(_dataManager.TitleId);
                break;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="path">プレハブのパス</param>
    /// <returns></returns>
    private GameObject InitializeLocalPrefabTitle(string path)
    {
        // The prefab is instantiated under _parentTitleView. If it has no ChangeableTitleUIParts
        // component, the child still stays in the scene and the method returns null.
        var uiParts = NGUITools.AddChild(_parentTitleView, Resources.Load(path) as GameObject).GetComponent<ChangeableTitleUIParts>();

        if (uiParts != null)
        {
            uiParts.Init();
        }
        else
        {
            return null;
        }

        return uiParts.gameObject;
    }

	/// <summary>
	/// DisplayGuideline
	/// </summary>
	/// <returns></returns>
	private bool DisplayGuideline()
	{
		// Both language checks run. The result is true if at least one guideline coroutine was
		// started.
		bool isGuidelineDisplay = false;

		//日本向け
		try
		{
			if(Cute.CustomPreference.GetTextLanguage() == Global.LANG_TYPE.Jpn.ToString())
			{
				// Japanese guideline: display time and fade-inclusion come from the inspector,
				// tapping can skip it, and each of the three fades lasts 0.5 s.
				GuidelineParam param = new GuidelineParam(_jpnGuidelineDisplayTime, _jpnGuidelineIncludeFadeInOut, true, 0.5f, 0.5f, 0.5f);
				_fadeInCoroutine = StartCoroutine(GuidelineFadeCoroutine(_jpnGuidelineRoot, _jpnGuidelineDisplayRootPanel, _jpnGuidelineBG, param));
				isGuidelineDisplay = true;
			}
			else
			{
				//無ければ非表示
				_jpnGuidelineRoot.SetActive(false);
			}
        }
		catch (System.Exception)
		{
			LocalLog.AccumulateTraceLog("690753 DisplayGuideline.JapanInitializeException");
			throw;
		}

		//Steam版かつ韓国語の場合
		try
		{
			if(_isSteamKor)
			{
                // Korean guideline: held for 3 s with the fades not subtracted, no tap skip, and
                // 0.3 s fades, so it is visible for about 0.3 + 3 + 0.3 + 0.3 = 3.9 s.
                GuidelineParam param = new GuidelineParam(3.0f, false, false ,0.3f, 0.3f, 0.3f);
				_fadeInCoroutine = StartCoroutine(GuidelineFadeCoroutine(_korGuidelineRoot, _korGuidelineDisplayRootPanel, _korGuidelineBG, param));
				isGuidelineDisplay = true;
			}
			else
			{
				//無ければ非表示
				_korGuidelineRoot.SetActive(false);
			}
        }
		catch(System.Exception)
		{
			LocalLog.AccumulateTraceLog("690753 DisplayGuideline.KorInitializeException");
			throw;
		}
		return isGuidelineDisplay;
    }

    /// <summary>
    /// ガイドラインFadeのコルーチン
    /// </summary>
    /// <param name="guidelineRoot"></param>
    /// <param name="guidelineRootPanel"></param>
    /// <param name="bg"></param>
    /// <param name="param"></param>
    /// <returns></returns>
	private IEnumerator GuidelineFadeCoroutine(GameObject guidelineRoot, UIPanel guidelineRootPanel, UISprite bg, GuidelineParam param)
	{
		//初期化
		guidelineRoot.SetActive(true);
		// The panel starts fully transparent and the tween fades it to 1 over FadeInTime.
		guidelineRootPanel.alpha = 0;

		TweenAlpha.Begin(guidelineRootPanel.gameObject, param.FadeInTime, 1);
		if (param.EnableTouch)
		{
			// The lambda reads _fadeInCoroutine when the tap happens. By then StartCoroutine has
			// stored the running coroutine, so the skip stops this one.
			UIEventListener.Get(bg.gameObject).onClick += (GameObject g) => SkipGuidelineEvent(g, guidelineRoot, guidelineRootPanel, bg, param, _fadeInCoroutine);
		}

		// 表示(フェードイン終了まで待つ)
		yield return new WaitForSeconds(param.FadeInTime);

		// 表示終了まで待つ
		float time = 0;
		float waitFadeTime = param.DisplayTime;
		// フェードイン、アウト時間を含める場合
		if (param.IncludeFadeInOut )
		{
			// For example, with DisplayTime 2 and three 0.5 s fades, the wait is 2 − 1.5 = 0.5 s.
			// A negative result ends the loop on its first frame.
			waitFadeTime = waitFadeTime - param.FadeInTime - param.PanelFadeOutTime - param.BgFadeOutTime;
		}
        while (true)
        {
            // Adds scaled frame time, so a changed time scale stretches or shrinks the wait.
            time += Time.deltaTime;
            if (time > waitFadeTime)
            {
                break;
            }
            yield return null;
        }

        // The fade-out runs as its own coroutine, so SkipGuidelineEvent can start the same
        // fade-out without this coroutine.
        StartCoroutine(EndGuideline(guidelineRoot, guidelineRootPanel, bg, param));
    }

    private void SkipGuidelineEvent(GameObject g, GameObject guidelineRoot, UIPanel guidelineRootPanel, UISprite bg, GuidelineParam param, Coroutine fadeInCoroutine)
    {
		// Stopping the display coroutine first prevents it from starting a second fade-out later.
		StopCoroutine(fadeInCoroutine);
		StartCoroutine(EndGuideline(guidelineRoot, guidelineRootPanel, bg, param));
    }

	private IEnumerator EndGuideline(GameObject guidelineRoot, UIPanel guidelineRootPanel, UISprite bg, GuidelineParam param)
	{
		if (param.EnableTouch)
		{
			// This runs before the first yield, so it takes effect as soon as the fade-out starts.
			// Later taps therefore cannot trigger a second fade-out or play the BGM twice.
			UIEventListener.Get(bg.gameObject).onClick = null;
		}

		// パネルのフェードアウト
		TweenAlpha.Begin(guidelineRootPanel.gameObject, param.PanelFadeOutTime, 0);
		yield return new WaitForSeconds(param.PanelFadeOutTime);

		//ガイドラインを消すと同時にBGMを再生
		PlayChangeableTitleBGM();

		// bgのフェードアウト
		TweenAlpha.Begin(bg.gameObject, param.BgFadeOutTime, 0);
		yield return new WaitForSeconds(param.BgFadeOutTime);

		// The root is deactivated only after both the panel and the background have faded out.
		guidelineRoot.SetActive(false);
	}

	/// <summary>
	/// ボタンを押せるかどうかチェック
	/// </summary>
	/// <returns></returns>
	public bool IsEnableClickButton()
	{
		// Buttons are refused while game setup runs and while an automatic cache clear is in
		// progress.
		return !_gameSetup.IsRunning
				&& !_isAutoCacheExecution;
	}

	private void OnClickStartButton(GameObject g)
	{
		if (IsEnableClickButton())
		{
			// The start chain continues in the callback given to ShowDortedorStatement and goes on
			// to attendSetLanguage.
			NtDataTranslateManager.GetInstance().ShowDortedorStatement(() => {
				attendSetLanguage();
			}, true);
		}
	}

	private void StartCuteCertification()
	{
		// After login finishes, the account-link check decides whether the account prompt appears
		// or game setup starts.
		StartCoroutine(cuteCertification(
			() => {
				attendSocialAccountDataTrans();
			}
		));
	}

	private void OnClickMenuButton(GameObject g)
	{
		if (IsEnableClickButton())
		{
			_soundManager.PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
			ShowMenu();
		}
	}

	private void OnClickTransferButton(GameObject g)
	{
		if (IsEnableClickButton())
		{
			_soundManager.PlaySe(Se.TYPE.SYS_COMMON_BUTTON);
			// The transfer dialog opens only after login completes, because it needs the certified
			// session.
			StartCoroutine(cuteCertification(
				() => {
					ShowTransferMenu();
				}
			));
		}
	}

	/// <summary>
	/// Cute認証処理
	/// </summary>
	/// <param name="callback"></param>
	/// <returns></returns>
	private IEnumerator cuteCertification(System.Action callback)
	{
		UIManager.GetInstance().createInSceneCenterLoading(true);

		// Waits for the login coroutine to finish, then waits for the game-start check to finish
		// as well before continuing.
		yield return StartCoroutine(Cute.Toolbox.NetworkManager._certification.Login());

        //NOTE : Login処理が終わったらGameStartCheckTaskも実行する必要がある.
        while (!Cute.Toolbox.BootNetwork.IsDoneGameStartCheck)
        {
            yield return null;
        }

		UIManager.GetInstance().closeInSceneCenterLoading(true);

		// The loading overlay is closed and the resource path is created before the callback runs,
		// so the next step starts with both in place.
		CustomPreference.createResourcePath();
		
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// 言語設定画面を表示させる
	/// </summary>
	private void attendSetLanguage()
	{
		// In the normal path, language selection is followed by login.
		System.Action onFinish = () => {
			StartCuteCertification();
		};

		// 初回起動時は強制的に言語設定画面を出す
		if (string.IsNullOrEmpty(Cute.Toolbox.SavedataManager.GetString("LANG_FIRST_SET", ""))){
			// An empty "LANG_FIRST_SET" save value forces the language screen. Its first callback
			// continues to login, while its second goes straight to the account-transfer check
			// without calling cuteCertification.
			SwitchLanguage.Create(true, true, (isChangeLanguage) => {
				onFinish();
			}, ()=>{
				//アカウント引き継ぎ遷移
				attendSocialAccountDataTrans();});
		} else {
			// Once a language has been saved, the language screen is skipped and login starts
			// directly.
			onFinish();
		}
	}

    /// <summary>
    /// ソシャゲ用アカウントデータ引き継ぎ画面を開く処理を走らせる
    /// </summary>
    private void attendSocialAccountDataTrans()
    {
        // ソシャゲ用アカウントデータ引き継ぎ設定判定
        if (GameStartCheckTask.IsSocialAccountDataTransNotSetAndTutorialClear // 引き継ぎ登録未実施かつチュートリアルクリア済み
            && !GameStartCheckTask.HasAppliedForAccountDeletion // アカウント削除申請中でない
            && Wizard.PlayerStaticData._tosAgreementState != Wizard.PlayerStaticData.AgreementState.Reset // 非リセット対象
            && Wizard.PlayerStaticData._privacyPolicyAgreementState != Wizard.PlayerStaticData.AgreementState.Reset // 非リセット対象
            && Wizard.PlayerStaticData.KorAuthorityAgreementState != Wizard.PlayerStaticData.AgreementState.Reset // 非リセット対象
            && !UIManager.GetInstance().IsAutoCacheClearAfter) // キャッシュクリア後の遷移でない
        {
            // ソシャゲ用アカウントデータ引き継ぎ設定画面を開く
            ShowAccountConnectWindow();
        }
        else
        {
            // ゲーム初期化処理開始
            startGameSetup();
        }
    }

    /// <summary>
    /// ゲーム初期化処理を開始する
    /// </summary>
    private void startGameSetup()
    {
        // The user-ID label is refreshed because an account transfer may have changed the viewer
        // ID.
        LocalLog.RecordFreezeLogIfLoadErrorOccured();

        //note : アカウント引き継ぎで溜まった時の対応
        SetUserIdLabel(Certification.ViewerId);

        // Prevents a second region update and setup from starting while one is already running.
        if (!_gameSetup.IsRunning)
        {
            //地域制限処理を開始
            StartUpDateRegion();
        }
    }

    /// <summary>
    /// 地域制限処理
    /// </summary>
    private void StartUpDateRegion()
    {
        UserRegionUpdater region = new UserRegionUpdater();
        // Game setup starts only from the callback given to UpDateRegion.
        region.UpDateRegion(() => { StartCoroutine(_gameSetup.StartSetup()); });
    }

    /// <summary>
    /// Menuを呼び出す。
    /// </summary>
    private void ShowMenu()
    {
        // Setting ParentObject lets TitleMenu's dialogs send ClearCache and DeleteUserData back to
        // this object. The menu dialog is kept in dia so those methods can close it.
        GameObject menu = GameObject.Instantiate(ButtonMenuObject) as GameObject;
        TitleMenu script = menu.GetComponent<TitleMenu>();
        SystemText _text = Data.SystemText;

        dia = UIManager.GetInstance().CreateDialogClose();
        dia.SetTitleLabel(_text.Get("Title_0006"));
        dia.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
        dia.SetObj(menu);
        dia.SetPanelDepth(1);
        script.ParentObject = this.gameObject;
    }

    /// <summary>
    /// アカウント引き継ぎを委譲処理のダイアログを表示させる。
    /// </summary>
    private void ShowTransferMenu()
    {
        // Refreshes the label in case login has just assigned a viewer ID.
        SetUserIdLabel(Certification.ViewerId);

        SystemText _text = Data.SystemText;

        dia = UIManager.GetInstance().CreateDialogClose();
        dia.SetSize(DialogBase.Size.M);
        dia.SetTitleLabel(_text.Get("Account_0001"));
        
        string textStr = _text.Get("OtherTop_0020");
        dia.SetText(textStr);

        dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
        dia.SetButtonText(_text.Get("Account_0089"));

        // Only the blue button gets a delegate, and it opens the transfer dialog with the title
        // screen as its origin.
        EventDelegate midd = new EventDelegate(() => {
            UIManager.GetInstance().AccountTransferHelper.CreateAccountTransferDialog(AccountBase.DisplayType.TITLE, AccountBase.TransitionOriginalScreen.TITLE, null);
         });

        dia.SetButtonDelegate(midd, null, null, null);
    }    

	/// <summary>
	/// キャッシュデータ削除
	/// </summary>
	public void ClearCache()
	{
		if (dia != null)
		{
			dia.CloseWithoutSelect();
		}

		// The server is notified only when a viewer ID exists. ClearCacheCore runs whatever result
		// code comes back.
		if (IsViewerIdDecided())
		{
			//キャッシュクリア連絡ログ送信
			ClientCacheClearTask cacheClearTask = new ClientCacheClearTask();
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(cacheClearTask, (NetworkTask.ResultCode code) => {
				ClearCacheCore();
			}));
		}
		else
		{
			ClearCacheCore();
		}
	}

	private void ClearCacheCore()
	{
		// This loading overlay stays up until StartCleanCache closes it at the end of the clear.
		UIManager.GetInstance().createInSceneLoading(false, false, true);

		// Switches to the default BGM before the downloaded title's BGM is unloaded 0.2 s later.
		if (IsDownloadTitle)
		{
			//デフォルトのタイトルBGMに切り替え
			_soundManager.PlayBGM(Bgm.BGM_TYPE.TITLE);
		}

        // AssetbundleのUnLoad(true)とキャッシュクリアが同じフレームで実施されるとNGUIのUILabelのフォントが崩壊するため、いったん待機
        StartCoroutine(WaitCoroutine(0.2f, () =>
        {
			// IsDownloadTitle is checked again after the 0.2 s wait and gates the unloading of the
			// downloaded title.
			if (IsDownloadTitle)
			{
				_specialTitle.UnloadBGM();
				_specialTitle.RemoveSpecialTitle();
			}

			WebViewManager.getInstance().CacheClear();

			// Starts the second stage, which waits another 1 s, so asset files are cleared about
			// 1.2 s after ClearCacheCore begins.
			StartCoroutine(StartCleanCache());

			//カードマスター
			CardMasterLocalFileUtility.DeleteAllCardMasterLocalFile();

			//リカバリファイル
			Wizard.Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();

			//LocalLogファイル
			LocalLog.ClearAllLog();

			//WWWをキャッシュクリア
			NativePluginWrapper.ClearWWWCache();

			//Trace Log削除
			LocalLog.ClearTraceLog();


			TaskManager.GetInstance().ClearLastLogKey();

			// NewReplayファイル削除
			NewReplayBattleMgr.DeleteReplayFiles();

			// ClearCacheで、タイトルを非表示にしてしまったので復活させる(キャッシュクリア後に再び見る場合があるため)
			if (_normalTitle == null && IsDownloadTitle)
			{
				// _normalTitle is null only when the title ID was not the default, so the default
				// view is created once and reused after later clears.
				_normalTitle = InitializeLocalPrefabTitle(DEFAULT_TITLE_PATH);
			}

			// ローカルトレースログ記録
			LocalLog.AccumulateTraceLog("Clear Cache");
        }));
    }

	/// <summary>
	/// 指定時間待機してから指定の処理を行う
	/// </summary>
	/// <param name="time">待機時間</param>
	/// <param name="onFinish">待機後に実行する処理</param>
	private IEnumerator WaitCoroutine(float time, System.Action onFinish)
	{
		yield return new WaitForSeconds(time);
		onFinish.Call();
	}

	/// <summary>
	/// ユーザーデータ削除
	/// </summary>
	public void DeleteUserData()
	{
		// Closes the menu dialog that hosted the deletion request before deleting anything.
		if (dia != null)
		{
			dia.CloseWithoutSelect();
		}

		if (IsViewerIdDecided())
		{
			//ID削除連絡ログ送信
			DeleteUserDataTask deleteUserDataTask = new DeleteUserDataTask();
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(deleteUserDataTask, (NetworkTask.ResultCode code) =>
			{
				DeleteUserDataCore();
				// The completion dialog always follows the local deletion, whether or not the
				// server call succeeded.
				CreateDeleteUserDataDialog();
			}));
		}
		else
		{
			DeleteUserDataCore();
			CreateDeleteUserDataDialog();
		}
	}

	private void DeleteUserDataCore()
	{
		// viewer idなどのシーン跨ぎ静的フィールドを初期化
		Certification.InitializeFileds();

		// セーブデータ削除
		Cute.Toolbox.SavedataManager.DeleteAll();

		// LocalLogファイル
		LocalLog.ClearAllLog();

		// RecoveryRecordファイル
		Wizard.Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();

		// プッシュ通知のサインインを解除する
		GameObject wtPlugin = GameObject.Find("OmotePlugin");
		// Push and local notifications are unregistered only if both the plugin object and its
		// component exist.
		if (wtPlugin != null)
		{
			OmotePlugin plugin = wtPlugin.GetComponent<OmotePlugin>();
			if (plugin != null)
			{
				plugin.Unregister(false);
				OmotePlugin.LocalNotification.CancelAll();
			}
		}
	}

	private void CreateDeleteUserDataDialog()
	{
		DialogBase dia = UIManager.GetInstance().CreateDialogClose();
		dia.SetSize(DialogBase.Size.S);
		dia.SetTitleLabel(Data.SystemText.Get("Common_0021"));
		dia.SetText(Data.SystemText.Get("Title_0050"));
		dia.SetButtonLayout(DialogBase.ButtonLayout.BlueButton);
		dia.SetButtonText(Data.SystemText.Get("Common_0004"));
		// SoftwareReset.exec runs when this dialog closes, after all local data has already been
		// deleted.
		dia.OnClose = () => { SoftwareReset.exec(); };
	}

	/// <summary>
	/// ViewerIdが決まっているかどうか
	/// </summary>
	/// <returns></returns>
	private bool IsViewerIdDecided()
	{
		// Any non-zero viewer ID counts as decided, while onFirstStart and SetUserIdLabel require
		// the ID to be positive.
		return Certification.ViewerId != 0;
	}

	private IEnumerator StartCleanCache()
	{
		// Gives the 0.2 s delayed steps in ClearCacheCore time to finish before the fonts are
		// reset.
		yield return new WaitForSeconds(1.0f);

		//UIフォントをリセット
		FontChanger.FontReset();

		// キャッシュクリア前に出来たUILabelは、キャッシュクリア前のフォント情報を保持しているため、
		// クリア後にテキストを表示させるようにする
		UILabel[] objects = FindObjectsOfType(typeof(UILabel)) as UILabel[];
		// Labels created before the clear still hold the old font data, so each one found is
		// refreshed.
		if (objects.Length > 0)
		{
			foreach (var obj in objects)
			{
				if (obj != null)
				{
					obj.RefreshCustom();
				}
			}
		}

		Cute.Toolbox.AssetManager.ClearAllAssetFile();
		Cute.Toolbox.AssetManager.ClearAssetCacheAssetBundle();
		// Waits until Unity's cache system reports ready before a new GameSetup is built.
		while (!Caching.ready)
		{
			yield return null;
		}


		// A fresh GameSetup replaces the old one, so the next start runs setup from the beginning.
		_gameSetup = new GameSetup(this);

		// 自動キャッシュクリアされた場合は自動的にゲームを開始させる
		if (!_isAutoCacheExecution)
		{
			SystemText _text = Data.SystemText;

			dia = UIManager.GetInstance().CreateDialogClose();
			dia.SetTitleLabel(_text.Get("Title_0007"));
			dia.SetText(_text.Get("Title_0009"));
			dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dia.SetPanelDepth(3000);
		}
		else
		{
			// Clearing the flag first lets IsEnableClickButton pass in the OnClickStartButton call
			// below.
			_isAutoCacheExecution = false;

			// キャッシュクリア後に何かダイアログを開く処理を入れるとする
			// 以下の様にフラグをオンにすれば、タイトル画面からスタートを
			// タッチした時にそのダイアログが開きます
			UIManager.GetInstance().IsAutoCacheClearAfter = true; //キャッシュクリア後の遷移
			// IsAutoCacheClearAfter is set before this call, so attendSocialAccountDataTrans skips
			// the account-link prompt and goes straight to game setup.
			OnClickStartButton(null);
		}

		// Closes the overlay opened in ClearCacheCore for both the manual and the automatic path.
		UIManager.GetInstance().closeInSceneLoading();
	}
	/// <summary>
	/// ソシャゲ用アカウントデータ引き継ぎ設定を促す処理
	/// </summary>
	private void ShowAccountConnectWindow()
    {
        SystemText _text = Data.SystemText;
        dia = UIManager.GetInstance().CreateDialogClose();
        dia.SetSize(DialogBase.Size.M);
        dia.SetTitleLabel(_text.Get("Account_0082"));
        string textStr = _text.Get("Account_0083");
        dia.SetText(textStr);
        dia.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
        dia.SetButtonText(_text.Get("Account_0084"), _text.Get("Account_0085"));
        // アカウント引き継ぎの処理
        EventDelegate trans = new EventDelegate(() => {
            UIManager.GetInstance().AccountTransferHelper.CreateAccountTransferDialog(AccountBase.DisplayType.ACCOUNT_LINK, AccountBase.TransitionOriginalScreen.OTHER, null);
        });
        // 引き継ぎをスキップした場合の処理
        EventDelegate skip = new EventDelegate(startGameSetup);

        // The blue button opens account linking. The gray button skips linking and continues to
        // startGameSetup.
        dia.SetButtonDelegate(trans, skip, null, null);
    }

    /// <summary>
    /// Holds the timing and touch settings of one guideline display. Values are set only through
    /// the constructor.
    /// </summary>
    private class GuidelineParam
    {
		/// <summary>
		/// 表示時間
		/// </summary>
		public float DisplayTime { get; private set; }

        /// <summary>
        /// フェードイン、フェードアウトの時間を表示時間に含めるかどうか
        /// </summary>
        public bool IncludeFadeInOut { get; private set; }

		/// <summary>
		/// タッチ対応するかどうか
		/// </summary>
		public bool EnableTouch { get; private set; }

		/// <summary>
		/// フェードインの時間
		/// </summary>
		public float FadeInTime { get; private set; }

		/// <summary>
		/// パネルのフェードアウトの時間
		/// </summary>
		public float PanelFadeOutTime { get; private set; }

		/// <summary>
		/// 背景のフェードアウトの時間
		/// </summary>
		public float BgFadeOutTime { get; private set; }

		public GuidelineParam(float displayTime, bool includeFadeInOut, bool enableTouch, float fadeInTime, float panelFadeOutTime, float bgFadeOutTime)
		{
			DisplayTime = displayTime;
			IncludeFadeInOut = includeFadeInOut;
			EnableTouch = enableTouch;
			FadeInTime = fadeInTime;
			PanelFadeOutTime = panelFadeOutTime;
			BgFadeOutTime = bgFadeOutTime;
		}
    }

	public enum BgmType
	{
		Default = 0,
		Special1 = 1,
		Special2 = 2,
	}

	public enum ImageType
	{
		Default = 0,
		Special1 = 1,
		Special2 = 2,
		Special3 = 3,
	}

}
