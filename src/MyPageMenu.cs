/*
 * Runs the main menu screen: seven page items under a layer root, a top bar, a swappable custom
 * background, first-run guidance and a treasure box reward sequence. Awake builds the prefab array
 * and the top bar. onOpen creates the items and starts the Setup coroutine, which waits for
 * tutorial effects and then requests my-page data over the network. Setup then builds the custom
 * background, loads card panel textures, waits for cards and background, and fades the screen in.
 * The static OnMyPageOpen waits until the response callback sets IsMyPageRequestEnd and then calls
 * ChangeMenu, whose _changeMenuCalled flag releases the last wait inside GetMyPageInfo. onClose
 * and OnDestroy destroy the items and schedule memory release, and regaining application focus
 * sends a refresh request.
 */
using UnityEngine;

using Cute;

using Wizard;

using System;

using System.Collections;

using System.Collections.Generic;

using System.Linq;



/// <summary>

/// マイページ画面.

/// </summary>

public partial class MyPageMenu : UIBase

{

	#region 定数

	/// <summary> BGM遷移のディレイ時間 </summary>

	private const float TRANSITIONAL_BGM_DELAY_TIME = 0.5f;

	/// <summary> チュートリアルの灰色面の深度 </summary>

	private const int TUTORIAL_DIALOG_DEPTH = 3000;

	/// <summary>
	/// Layer name given to the tutorial and treasure reward dialogs so they draw on the same layer
	/// as this screen; Awake passes the same name as a literal.
	/// </summary>
	private static readonly string MYPAGE_LAYER_NAME = "MyPage";

	#endregion



	/// <summary> このシーンのインスタンス </summary>

	private static MyPageMenu _instance = null;

	/// <summary> マイページインスタンス </summary>

	public static MyPageMenu Instance { get { return _instance; } }

	#region マイページアイテムのインデックスの定数

	/// <summary>
	/// Slot numbers into _pagePrefab, _pageInstance and _pageItem. They run 0 to 6, so each array
	/// of length MYPAGE_ITEM_MAX (7) has exactly one slot per page.
	/// </summary>
	public const int HOME_INDEX		 = 0;

	/// <summary>
	/// This slot holds _pagePrefabSoroPlay and, once created, its MyPageItemSoroPlay component.
	/// </summary>
	public const int STORY_INDEX	 = 1;

	public const int BATTLE_INDEX	 = 2;

	public const int ARENA_INDEX	 = 3;

	/// <summary>
	/// This slot holds _pagePrefabCard and its MyPageItemCard component.
	/// </summary>
	public const int DECK_INDEX		 = 4;

	public const int SHOP_INDEX		 = 5;

	public const int OTHER_INDEX	 = 6;

	#endregion

	/// <summary> マイページ用のコンポーネントの数 </summary>

	private const int MYPAGE_ITEM_MAX = 7;



	/// <summary> ユーザー名のテクスチャオブジェクトを動かす距離(X座標) </summary>

	private const float TWEEN_DISTANCE_X_MOVE_NAME_FRAME	= 450f;

	/// <summary> ユーザー名のテクスチャオブジェクトを動かすディレイ時間 </summary>

	private const float TWEEN_DELAY_MOVE_NAME_FRAME		= 0.0f;



	/// <summary> タイトルと戻るボタンを動かす距離(Y座標) </summary>

	private const float TWEEN_DISTANCE_Y_BACK_BUTTON	= 500f;

	/// <summary> タイトルと戻るボタンを動かすディレイ時間 </summary>

	private const float TWEEN_DELAY_BACK_BUTTON			= 0.1f;



	/// <summary> 上バーを動かす所要時間 </summary>

	private const float TWEEN_TIME_TOP_BAR				= 0.3f;



	/// <summary> マイページアイテムのプレファブ配列 </summary>

	private GameObject[] _pagePrefab = null;



	/// <summary> マイページアイテムのプレファブ(ホーム画面) </summary>

	[SerializeField] private GameObject _pagePrefabHome = null;

	/// <summary> マイページアイテムのプレファブ(ソロ練習画面) </summary>

	[SerializeField] private GameObject _pagePrefabSoroPlay = null;	

	/// <summary> マイページアイテムのプレファブ(対戦画面) </summary>

	[SerializeField] private GameObject _pagePrefabBattle = null;

	/// <summary> マイページアイテムのプレファブ(トレーニング) </summary>

	[SerializeField] private GameObject _pagePrefabArena = null;

	/// <summary> マイページアイテムのプレファブ(カード画面) </summary>

	[SerializeField] private GameObject _pagePrefabCard = null;

	/// <summary> マイページアイテムのプレファブ(ショップ画面) </summary>

	[SerializeField] private GameObject _pagePrefabShop = null;

	/// <summary> マイページアイテムのプレファブ(その他画面) </summary>

	[SerializeField] private GameObject _pagePrefabOther = null;



	/// <summary> このオブジェクトの下に各マイページが入る </summary>

	[SerializeField] private GameObject _myPageLayerRoot = null;



	/// <summary> ホーム画面 </summary>

	[SerializeField] private MyPageHomeStatic _homeStatic;
	
	/// <summary>
	/// Template object that Awake deactivates. Each custom background is a clone made next to it
	/// with NGUITools.AddChild, and the clone is the one that is shown.
	/// </summary>
	[SerializeField] private Wizard.MyPageCustomBGControl _customBGControlOriginal;

	/// <summary>
	/// Live clone of the template, or null while the default background is used. Setup,
	/// ChangeBGToCustomBG and RemakeCustomBgForRandom replace it, and DestroyMyPageItem destroys
	/// it.
	/// </summary>
	private Wizard.MyPageCustomBGControl _customBGControl;



	/// <summary> 報酬の大枠のプレファブ </summary>

	[SerializeField] private Wizard.RewardBase _rewardBase = null;


	/// <summary> マイページ操作停止用コライダー </summary>

	[SerializeField] private BoxCollider _notTouchMypageCollider = null;

	/// <summary> メンテ通知プレハブ </summary>

	[SerializeField] private Wizard.MyPageMaintenanceNotification
		_maintenanceNotificationPrefab = null;

	/// <summary> メンテ通知 </summary>

	private Wizard.MyPageMaintenanceNotification _maintenanceNotification = null;



	/// <summary> マイページアイテムのインスタンス </summary>

	private GameObject[] _pageInstance = null;



	/// <summary> マイページアイテムのスクリプト(基底クラス型) </summary>

	private MyPageItem[] _pageItem = null;



	/// <summary> 現在のインデックス </summary>

	private int _currentIndex = 0;

	/// <summary> バトルメニュー </summary>

	private MyPageItemBattle _pageItemBattle = null;

	/// <summary> ホーム </summary>

	private MyPageItemHome _pageItemHome = null;

	/// <summary> ソロプレイ </summary>

	private MyPageItemSoroPlay _pageItemSoroPlay = null;

	/// <summary> ショップ </summary>

	private MyPageItemShop _pageItemShop = null;


	/// <summary> トレーニング </summary>

	private MyPageItemArena _pageItemArena = null;


	/// <summary> カードデッキ </summary>

	private MyPageItemCard _pageItemCard = null;



	/// <summary> ルーム招待の有無 </summary>

	private bool _isEnableRoomInvite = false;



	/// <summary>
	/// Local X of the name window captured in Awake. HideNameWindow moves the window 450 to the
	/// left, and SetNameBarEnable tweens it back to this saved value.
	/// </summary>
	private float _nameWindowDefaultX = 0f;

	/// <summary> ChangeMenuを呼び出したフラグ </summary>

	private bool _changeMenuCalled = false;

	/// <summary> セットアップを開始したフラグ </summary>

	private bool _isSetupFinish = false;


	/// <summary> ガイドエフェクトの親オブジェクト </summary>

	private Transform _firstGuidEffectParent;

	/// <summary> ガイドエフェクト </summary>

	public Effect FirstGuidEffect { get; private set; }

	/// <summary> 箱DPエフェクトのオブジェクト</summary>

	private GameObject _boxOpenEffectObj;

	/// <summary> 宝箱DPエフェクトのオブジェクト</summary>

	private GameObject _treasureEffectObj;


	/// <summary>

	/// 宝箱報酬ダイアログ用のソート順.

	/// </summary>
	private const int MYPAGE_TREASURE_CP_REWARD_DIALOG = 37;

	/// <summary>
	/// 宝箱報酬ダイアログが出力している途中かどうかをチェック用.
	/// </summary>
	public bool _treasureBoxCpRewardDialogClosed { get; private set; } = true;

	/// <summary>
	/// 初回ロード時かどうか.
	/// </summary>
	private bool _isFirstLoad = true;


	/// <summary>
	/// OnRemakeCustomBg counts background rebuilds. On the 50th rebuild it resets the count to 0
	/// and runs ReleaseMemory with a GC collect.
	/// </summary>
	private const int BG_REMAKE_RELEASE_MEMORY_COUNT = 50;

	/// <summary> 背景を作り直した回数 </summary>
	private int _remakeCustomBgCount = 0;

	/// <summary> ロードしたファイルのリスト </summary>
	private List<string> _loadFileList = new List<string>();

	/// <summary> リソースのロードが完了しているかチェック </summary>
	private bool _loadResourceFinish = false; 


	/// <summary>
	/// 特別賞リワードのコピー.
	/// </summary>
	public List<CampaignRewardInfo> WinnerRewardInfoCopy { get; private set; } = new List<CampaignRewardInfo>();


	/// <summary>
	/// 1回目の ChangeMenu が呼び出されたかどうか.
	/// </summary>
	private bool _isFirstChangeMenuCall = true;

	/// <summary> タスクによるMyPage取得リクエストが帰ってきたかどうか </summary>

	public static bool IsMyPageRequestEnd { get; set; } = false;




	/// <summary>

	/// setUpがすべて終了するtrueを返す.

	/// </summary>

	public bool IsSetupComplete { get; private set; } = false;

	/// <summary>

	/// フェードアウトが終了したらtrue.

	/// </summary>

	public bool IsFadeoutEnd { get; private set; } = false;


	/// <summary>
	/// ルーム招待信号.
	/// 持続しているかを外部から取得する用.
	/// </summary>
	public bool IsEnableRoomInvite { get { return _isEnableRoomInvite; } }



	/// <summary>

	/// TopBarをアタッチする.

	/// </summary>

	public TopBar TopBar { get; set;}

	

	/// <summary> ホーム </summary>

	public MyPageItemHome HomeMenu { get { return _pageItemHome; } }

	/// <summary> バトル </summary>

	public MyPageItemBattle BattleMenu { get { return _pageItemBattle; } }



	/// <summary>
	/// Can be null whenever the default background is in use, and after the screen is closed.
	/// </summary>
	public Wizard.MyPageCustomBGControl CustomBGControl { get { return _customBGControl; } }



	/// <summary>

	///	カード情報のロードが終了しているかどうか 

	/// </summary>

	public bool IsCardLoadFinish { get { return _homeStatic.CardLoadFinish; } }


	/// <summary>

	/// 最初の操作を終えているかどうか

	/// </summary>

	public bool IsFirstGuid { get { return (Wizard.Data.Load.data._userTutorial.TutorialStep != 100) ? true : false; } }

	

	/// <summary>

	/// フッターの現在表示しているメニューが操作可能かどうか

	/// </summary>

	public bool IsEnableFooterCurrentMenu

	{

		// Indexes _pageItem with _currentIndex, so the items must exist (between OpenSetup and
		// onClose) and the index must be 0 to 6.
		get { return _pageItem[_currentIndex].IsEnableFooterCurrentMenu; }

	}

	

	/// <summary>

	/// カレントのページのインデックス

	/// </summary>

	public int currentIndex { get { return _currentIndex; } }






	/// <summary>

	/// 現在表示中かどうか.

	/// </summary>

	public bool IsVisible { get { return _myPageLayerRoot.activeInHierarchy; } }





	/// <summary>

	/// 起動時の呼び出し.

	/// </summary>

	private void Awake()

	{

		// Set this early so the static helpers (OnMyPageOpen, SetEnableReloadCard,
		// SetMyPageRefreshDisableOnce) see this object. onFirstStart assigns it again.
		_instance = this;



		// マイページアイテムの配列を生成する

		_pagePrefab = new GameObject[MYPAGE_ITEM_MAX];



		// マイページアイテムのプレファブを配列にセットする

		_pagePrefab[HOME_INDEX]   = _pagePrefabHome;

		// Each prefab must sit at the slot of its index constant, because CreateMyPageItem looks
		// up the typed components by those same constants.
		_pagePrefab[STORY_INDEX]  = _pagePrefabSoroPlay;

		_pagePrefab[BATTLE_INDEX] = _pagePrefabBattle;

		_pagePrefab[ARENA_INDEX]  = _pagePrefabArena;

		_pagePrefab[DECK_INDEX]	  = _pagePrefabCard;

		_pagePrefab[SHOP_INDEX]   = _pagePrefabShop;

		_pagePrefab[OTHER_INDEX]  = _pagePrefabOther;



		// マイページアイテムのインスタンスの配列を生成する

		_pageInstance = new GameObject[_pagePrefab.Length];



		// マイページアイテムのスクエリプト配列を生成する

		_pageItem = new MyPageItem[_pagePrefab.Length];

		

		// マイページで使用する上バー(マイページのメニュー非表示中は上バーが見えないように、別途有効化/無効化) 

		TopBar = UIManager.GetInstance().CreateTopBar(gameObject, "", UIManager.ViewScene.None, true, null);

		// The top bar is moved to the MyPage layer recursively and then parented under
		// _myPageLayerRoot. Deactivating the root in onClose therefore hides the bar as well.
		UIManager.GetInstance().SetLayerRecursive(TopBar.transform, LayerMask.NameToLayer("MyPage"));

		// The back button text is taken from the system text table by key.
		TopBar.BackButtonLabel.text = Wizard.Data.SystemText.Get("Common_0137");



		// TopBarの設定 

		TopBar.transform.parent = _myPageLayerRoot.transform;



		// クリスタル購入ボタンをラムダで変える

		TopBar.BuyCrystalButton.onClick.Clear();

		// Existing click handlers are cleared first, so a click runs OnClickCrystalBuyButton and
		// nothing else.
		TopBar.BuyCrystalButton.onClick.Add(new EventDelegate(() => {

			OnClickCrystalBuyButton();

		}));



		// ネームフレームにイベント設定

		UIEventListener.Get(TopBar.NameWindowBg).onClick = (GameObject g) => {

			// Tapping the name frame opens the profile view; OnClickNameWindow ignores the tap
			// while IsFirstGuid is true.
			OnClickNameWindow();

		};



		// 戻るボタンが有効な時のユーザー名移動用

		_nameWindowDefaultX = TopBar.NameWindowObject.transform.localPosition.x;



		// The template stays inactive; only its clones are ever shown.
		_customBGControlOriginal.gameObject.SetActive(false);

	}



	/// <summary>
	/// Reassigns the singleton before the base start logic runs.
	/// </summary>
	public override void onFirstStart()

	{

		_instance = this;

		base.onFirstStart();

	}



	/// <summary>

	/// ウィンドウが開く時に呼ばれる.

	/// </summary>

	protected override void onOpen()

	{

		base.onOpen();

		// Adds a trace marker to the room-create log. Setup, GetMyPageInfo, SetupFinish and
		// FadeOpen add numbered markers to the same log, so the order of setup steps can be
		// followed.
		LocalLog.AddRoomCreateLog("onOpen ");



		// Activated on every open, so IsVisible reports true and the items created below appear
		// under an active root.
		_myPageLayerRoot.SetActive(true);



		// The flag is set at the start of setup, not at its end, so a second onOpen before onClose
		// does not start a second Setup. onClose clears it again.
		if(!_isSetupFinish)

		{

			_isSetupFinish = true;

			// Both flags are reset so anything polling them waits for this setup.
			// RunOpenBoxEffect, for example, waits on IsFadeoutEnd.
			IsSetupComplete = false;

			IsFadeoutEnd = false;

			// OpenSetup must run first. Setup reads _pageItem in LoadResource and _pageItemShop in
			// GetMyPageInfo, and those exist only after CreateMyPageItem.
			OpenSetup();

			StartCoroutine(Setup());

			CommonBackGround.Instance.ChangeMyPageBG();

			assetSetting();

		}

		// The blocking collider is left off on open. RunOpenBoxEffect turns it on and
		// RunHideBoxEffect turns it off again.
		_notTouchMypageCollider.enabled = false;

	}





	/// <summary>

	/// ウィンドウが閉じる時に呼ばれる

	/// </summary>

	protected override void onClose()

	{

		base.onClose();
		
		_myPageLayerRoot.SetActive(false);

		// Items are destroyed on every close, so the next onOpen instantiates fresh ones through
		// OpenSetup.
		DestroyMyPageItem();

		if (CommonBackGround.Instance != null)
		{
			CommonBackGround.Instance.EffectVisible = true;
		}

		// Cleared so the next onOpen runs the whole setup again.
		_isSetupFinish = false;
	}



	/// <summary>

	/// startMyPageを呼び出す前に、MyPageのギミックを追加する

	/// </summary>

	public void OpenSetup()

	{

		// Fills every empty slot, so the loop below calls AttachAtlas on all seven items.
		CreateMyPageItem();



		foreach(var pageItem in _pageItem)

		{

			// カードアイコンのテクスチャを割り当てを行う

			pageItem.AttachAtlas();

		}

	}



	/// <summary>

	/// マイページのメニューのシーン遷移後のコード.

	/// </summary>

	/// <param name="uiManager">UiManager.</param>

	/// <param name="param">Parameter.</param>

	public static IEnumerator OnMyPageOpen(UIManager uiManager, UIManager.ChangeViewSceneParam param)

	{

		// マイページAPIのレスポンス待ち

		IsMyPageRequestEnd = false;

		// Polls once per frame until OnRequestMyPageLoad sets the flag. The flag is cleared just
		// above, so a value left over from an earlier response cannot end the wait early.
		while (!IsMyPageRequestEnd)

		{

			yield return null;

		}



		// カードが更新されていれば作り直し

		if (Wizard.Data.MyPage.CardUpdateFlag)

		{

			// The card update flag is cleared even when there is no instance to rebuild the cards.
			if (Instance != null)

			{

				Instance.ReloadCardCircle();

			}

			Wizard.Data.MyPage.CardUpdateFlag = false;

		}



		// ChangeMenuを呼ぶ

		if (Instance != null)

		{

			// ChangeMenu sets _changeMenuCalled, which GetMyPageInfo waits for before notifying
			// each page item.
			Instance.ChangeMenu(param.MyPageMenuIndex, param.IsCutCardMotion);

			if(param.MyPageMenuIndex != HOME_INDEX) {

				// ホームメニュー以外は背景削除

				if( Instance._customBGControl != null) {

					// Only the home page keeps the custom background; any other index switches it
					// off.
					Instance._customBGControl.SetEnable(false);

				}

			}

		}

		// それ以外の場合もインデックスは更新しておく

		else

		{

			// Without an instance, only the footer highlight is moved to the requested index.
			uiManager._Footer.UpdateCurrentIndex(param.MyPageMenuIndex);

		}
	}



	#region MyPageItem operation



	/// <summary>

	/// マイページの各々のプレファブのインスタンスを生成する

	/// </summary>

	private void CreateMyPageItem()

	{

		// Only null slots are filled, so a second call does not duplicate items. DestroyMyPageItem
		// nulls every slot, so the next open builds all seven again.
		for(int i = 0; i < _pagePrefab.Length; i++)

		{

			if(_pageItem[i] == null)

			{

				// インスタンスを生成する

				_pageInstance[i] = Instantiate(_pagePrefab[i]) as GameObject;

				

				// インスタンスの親オブジェクトをセット

				_pageInstance[i].transform.parent = _myPageLayerRoot.transform;

				// Setting transform.parent keeps the world transform, so the local position, scale
				// and rotation are reset to put the item at the root's origin.
				_pageInstance[i].transform.localPosition = Vector3.zero;

				_pageInstance[i].transform.localScale	 = Vector3.one;

				_pageInstance[i].transform.localRotation = Quaternion.identity;

			

				// スクリプトをキャッシュする

				_pageItem[i] = _pageInstance[i].GetComponent<MyPageItem>();				

				// 初期化

				_pageItem[i].Initialize(this);

				

				// 非表示にする

				_pageInstance[i].SetActive(false);

			}

		}



		// コンポーネントをキャッシュする

		_pageItemHome	= _pageInstance[HOME_INDEX]   .GetComponent<MyPageItemHome>();

		// The typed references are fetched on every call, including for slots created on an
		// earlier call.
		_pageItemBattle	= _pageInstance[BATTLE_INDEX] .GetComponent<MyPageItemBattle>();

		_pageItemShop	= _pageInstance[SHOP_INDEX]   .GetComponent<MyPageItemShop>();

		_pageItemArena	= _pageInstance[ARENA_INDEX]  .GetComponent<MyPageItemArena>();

		_pageItemCard	= _pageInstance[DECK_INDEX]	  .GetComponent<MyPageItemCard>();

		_pageItemSoroPlay = _pageInstance[STORY_INDEX].GetComponent<MyPageItemSoroPlay>();

		// ホーム画面に静的部分を設定

		_pageItemHome.SetHomeStatic(_homeStatic);


		// _loadResourceFinish is never cleared once set, so on later opens Setup skips
		// LoadResource. The textures already loaded are attached here to the newly created panels
		// instead.
		if (_loadResourceFinish){
			AttachCardPanelTexture();
		}
	}




	/// <summary>

	/// マイページ背景切り替え.

	/// </summary>

	/// <param name="type">Type.</param>

	/// <param name="id">Identifier.</param>

	public void ChangeMyPageBG(Wizard.MyPageDetail.BGType type, string id)

	{

		// Default background: the home item is notified, and any live custom control fades out and
		// is dropped. The card-up animation runs only when a custom control existed.
		if (type == Wizard.MyPageDetail.BGType.DefaultBG)

		{

			_pageItemHome.OnUpdateCustomMyPageEnable(true);



			if (_customBGControl != null)

			{

				_customBGControl.FadeOutDestroy();

				_customBGControl = null;
				
				_homeStatic.StartCardUpAnimation();

			}

		}

		else

		{

			// カスタム背景に変更

			ChangeBGToCustomBG(id);

		}

	}



	/// <summary>

	/// 背景をカスタムに変更する

	/// </summary>

	private void ChangeBGToCustomBG(string id)

	{

		// currentBgId is empty when no custom control exists.
		string currentBgId = _customBGControl != null ? _customBGControl.Id : string.Empty;



		// 同じBGの場合は終了 (ランダムBGのタスクから変更が入ることがある)

		if (id == currentBgId)

		{

			// A repeated id returns without rebuilding anything, because the random background
			// task can request the current id again.
			return;

		}



		// The old control is put on standby here. It is destroyed only inside the load callback,
		// after the new control has finished loading.
		Wizard.MyPageCustomBGControl oldControl = _customBGControl;

		if (oldControl != null)

		{

			oldControl.FadeoutStandby();

		}



		// コントロールを付け替える

		_customBGControl = NGUITools.AddChild(_customBGControlOriginal.transform.parent.gameObject, _customBGControlOriginal.gameObject).GetComponent<Wizard.MyPageCustomBGControl>();

		_customBGControl.gameObject.SetActive(true);

		

		// The new control loads with true as the second argument, whereas Setup and
		// RemakeCustomBgForRandom pass false. The callback updates the home item, destroys the old
		// control and counts a rebuild.
		_customBGControl.Load(id, 

			true, 

			() => {

				_pageItemHome.OnUpdateCustomMyPageEnable(true);



				// 古い方は破棄

				if (oldControl != null)

				{

					oldControl.FadeOutDestroy();

				}



				// Each successful swap counts toward the 50-rebuild memory release.
				OnRemakeCustomBg();

			});

	}



	/// <summary>

	/// マイページアイテムをすべて削除する

	/// </summary>

	private void DestroyMyPageItem ()

	{
		// SetGuideEffect may have parented the guide effect under a page item. It is moved back to
		// its saved parent first, so destroying the items below does not destroy it along with
		// them.
		if(FirstGuidEffect != null) {
			FirstGuidEffect.transform.parent = _firstGuidEffectParent;
		}


		for(int i = 0; i < _pageItem.Length; i++)

		{

			// OnClose lets each item clean up before its object is destroyed. The slot is nulled
			// so CreateMyPageItem rebuilds it.
			if(_pageItem[i] != null)

			{

				// クローズ時の後始末

				_pageItem[i].OnClose();



				// インスタンスを削除する

				Destroy(_pageItem[i].gameObject);

				_pageItem[i] = null;

			}

		}



		// キャッシュを削除する

		_pageItemHome	= null;

		_pageItemBattle	= null;

		_pageItemShop	= null;

		_pageItemArena	= null;

		_pageItemCard	= null;



		// カスタム背景のオブジェクトを破棄する

		if (_customBGControl != null)

		{

			Destroy(_customBGControl.gameObject);

		}

		// The rebuild counter starts over together with the background.
		_customBGControl = null;
		_remakeCustomBgCount = 0;



		// メモリリーク対策

		ReleaseMemory (true);

	}

	#endregion



	/// <summary>

	/// リソースロードを行う.

	/// </summary>

	private IEnumerator Setup()

	{
		// Runs as a coroutine started by onOpen, and steps through in order: tutorial effects,
		// my-page data, custom background, textures, cards, background, then SetupFinish.
		LocalLog.AddRoomCreateLog("Setup1 ");


		// The convention flag is cleared on entry; ChangeMenu clears it again on every page
		// change.
		Convention.Offline.IsConventionMode = false;


		if(UIManager.GetInstance() != null)

		{

			// The back button and footer are configured only if UIManager exists.
			TopBar.SetBackButtonEnable(true);



			if(UIManager.GetInstance()._Footer != null)

			{

				UIManager.GetInstance ()._Footer.ShowFooterMenu(true);

			}

		}


		// 最初の操作の場合

		bool finishTutorialResouce = true;

		// While IsFirstGuid is true (any tutorial step except 100), the tutorial effect set is
		// loaded first. Its files go into _loadFileList, so UnloadResource frees them later.
		if(IsFirstGuid)

		{

			finishTutorialResouce = false;



			// エフェクト読み込み

			_loadFileList.AddRange(GameMgr.GetIns().GetEffectMgr().InitCommonEffect(

				"Json/EffectTutorialData", true, false, false, delegate(){

					finishTutorialResouce = true;

					FirstGuidEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, Vector3.zero, Quaternion.identity, -1);

					// The original parent is saved so ResetFirstGuide and DestroyMyPageItem can
					// return the effect after SetGuideEffect moves it. The effect is created
					// hidden.
					_firstGuidEffectParent = FirstGuidEffect.transform.parent;

					FirstGuidEffect.gameObject.SetActive(false);

			}));

		}



		// エフェクトのロード完了まで待つ

		while(!finishTutorialResouce)

		{

			// Outside the tutorial the flag starts true, so this loop does not wait.
			yield return null;

		}


		LocalLog.AddRoomCreateLog("Setup2 ");


		// カードパネルのメンテナンスプレートのロードリクエスト

		GameMgr.GetIns().GetPrefabMgr().Load ("Prefab/UI/Menu/CardPanelMaintenancePlate");



		// 静的情報クリア

		RefreshStaticData();



		// マイページ取得

		yield return StartCoroutine(GetMyPageInfo());



		// カスタム背景を作る

		if (Wizard.Data.MyPage.data.BGInfo.BGType != Wizard.MyPageDetail.BGType.DefaultBG)

		{

			// オブジェクト作成

			_customBGControl = NGUITools.AddChild(_customBGControlOriginal.transform.parent.gameObject, _customBGControlOriginal.gameObject).GetComponent<Wizard.MyPageCustomBGControl>();

			_customBGControl.gameObject.SetActive(true);

			CommonBackGround.Instance.EffectVisible = false;



			// Only a control that has not yet had a load requested starts a load here.
			if (!_customBGControl.IsLoadRequestEnd)

			{

				// ランダム背景の場合は ID を決定する

				string bgId = Wizard.Data.MyPage.data.BGInfo.Id;

				if (Wizard.Data.MyPage.data.BGInfo.BGType == Wizard.MyPageDetail.BGType.RandomBG)

				{

					// For a random background, the id is drawn from RandomIdList instead of using
					// BGInfo.Id.
					bgId = MyPageItemHome.DecideRandomBG(Wizard.Data.MyPage.data.BGInfo.RandomIdList);

				}



				// No callback is given, so this first load does not count as a rebuild. The wait
				// below polls IsLoading instead.
				_customBGControl.Load(bgId, false, null);

			}



		}



		// リソースがロードできていなければロードをかける

		if (!_loadResourceFinish)

		{

			// This runs at most once per object, since _loadResourceFinish stays true afterwards.
			LoadResource();

		}



		// リソースのロードが完了するまで待つ

		while (!_loadResourceFinish ||

			   (_customBGControl != null && _customBGControl.IsLoading))

		{

			// Waits for both the texture group and, when a custom control exists, its background
			// load.
			yield return null;

		}



		// At tutorial step 31 the tips sequence starts as a separate coroutine, so setup continues
		// without waiting for it.
		LocalLog.AddRoomCreateLog("Setup3 ");

		// 最初の操作の場合

		if(Wizard.Data.Load.data._userTutorial.TutorialStep == 31)

		{

			// チップス

			StartCoroutine(OpenFirstTipsAndGuid(Wizard.FirstTips.TipsType.MyPage));

		}



		// カード情報のロードが終わるまで待つ

		while(!IsCardLoadFinish)

		{

			// Card data comes from _homeStatic, filled through CenterCardCreateStart in
			// GetMyPageInfo.
			yield return null;

		}



		// 背景が読み込まれているか

		while(!CommonBackGround.Instance.IsFinishLod)

		{

			// Also waits for the shared background to report that it has loaded before fading in.
			yield return null;

		}

		// SetupFinish is awaited as the last step of setup.
		LocalLog.AddRoomCreateLog("Setup4 ");


		// setupの最終チェック

		yield return StartCoroutine (SetupFinish ());

	}


	/// <summary>

	/// 静的データの更新.

	/// </summary>

	private void RefreshStaticData()

	{

		// Clears values other screens leave in shared managers: quest battle data, practice puzzle
		// state, quest first-select type and the red ether campaign result.
		GameMgr.GetIns().GetDataMgr().SetQuestBattleData(null);

		Wizard.PracticePuzzleUI.ClearInMyPageScene();

		GameMgr.GetIns().GetDataMgr().QuestFirstSelectType = Wizard.QuestSelectionPage.FirstSelectType.NONE;

		Wizard.Data.RedEtherCampaignResultData = null;

	}


	/// <summary>

	/// リソースの読み込みをすべてクリアして、マイページを表示する.

	/// </summary>

	private IEnumerator SetupFinish()

	{

		LocalLog.AddRoomCreateLog("SetupFinish ");

		// Only the first setup in this object's life plays the BGM transition, waits for the
		// background switch effect and destroys the title view.
		if (_isFirstLoad)

		{
			// Cleared before waiting, so every later open takes the short path straight to
			// FadeOpen.
			_isFirstLoad = false;
			// BGM遷移

			GameMgr.GetIns().GetSoundMgr().Stop_Play_BGM(Bgm.BGM_TYPE.HOME, null, TRANSITIONAL_BGM_DELAY_TIME);



			// 背景切り替えたエフェクトが表示し終わるとき、マイページを出すようにする

			ParticleSystem bgEffect = CommonBackGround.Instance.GetBgEffectNow(CommonBackGround.Instance.BGType);



			// 切り替えたエフェクトが終了するまで待つ

			while (!bgEffect.GetComponent<EffectSetUp>().isFinished)

			{

				// Polls the EffectSetUp component of the current background effect until it
				// reports finished.
				yield return null;

			}



			// The title view is removed only after the switch effect has ended, and then the
			// screen fades in.
			UIManager.GetInstance().DestroyView(UIManager.ViewScene.Title);

			FadeOpen();
		}
		else
		{
			// On later opens the screen fades in at once.
			FadeOpen();
		}

	}


	/// <summary>

	/// フェードイン

	/// </summary>

	private void FadeOpen()

	{
		
		LocalLog.AddRoomCreateLog("FadeOpen ");


		// IsSetupComplete becomes true before the fade. IsFadeoutEnd becomes true only in the
		// OnReadyViewScene callback below.
		IsSetupComplete = true;
		

		// The home item is told whether home is the current page when the fade begins.
		_pageItemHome.OnMyPageFadeOpen(currentIndex == HOME_INDEX);

		GameMgr.GetIns().GetSoundMgr().PlayBGM(Bgm.BGM_TYPE.HOME, 0f);

		UIManager.GetInstance().OnReadyViewScene(true, null, () => {

			// RunOpenBoxEffect waits for this flag before it starts.
			IsFadeoutEnd = true;

		});

	}





	/// <summary>

	/// 非起動時の呼び出し

	/// </summary>

	protected override void OnDestroy()

	{

		base.OnDestroy();

		UnloadResource();

		// DestroyMyPageItem ends with ReleaseMemory, which runs its coroutine on UIManager, so
		// that work continues after this object is gone.
		DestroyMyPageItem();

		resetAssetBaundleSetting();

	}







	/// <summary>

	/// 毎フレームの処理.

	/// </summary>

	private void Update()

	{

	}





	/// <summary>

	/// Andoird端末のキー入力のチェック.

	/// </summary>

	private void BackKeyCheck()

	{

	}



	#region FirstGuide







	/// <summary>

	/// 初期チュートリアルのポップアップ表示.

	/// </summary>

	/// <returns>The first tips and guid.</returns>

	private IEnumerator OpenFirstTipsAndGuid (Wizard.FirstTips.TipsType type)

	{

		// 各ボタンを押下不可

		SetTutorialMode();

		// ギフトボタンに設定

		_pageItemHome.SetGiftReceiveTutorialMode();
		
		// SetTutorialMode above has already disabled the footer, crystal button and home; this
		// waits until the tips sequence reports done.
		bool finishTips = false;
		UIManager.GetInstance().StartFirstTips(type, () => {

			finishTips = true;

		});



		while(!finishTips)

		{

			yield return null;

		}



		// 操作説明を行う。

		DialogBase dialog = CreateDialogForTutorial();



		// The explanation dialog comes from CreateDialogForTutorial, so it uses depth 3000 on the
		// MyPage layer.
		dialog.SetTitleLabel(Wizard.Data.SystemText.Get("Dia_Home_001_Title"));

		dialog.SetText(Wizard.Data.SystemText.Get("Tutorial_0010"), false);

		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

		// When the dialog closes, the guide effect moves to the gift button.
		dialog.OnClose = delegate() {

			// ギフトボタンにガイドエフェクトを設定
			_pageItemHome.SetGuideEffectToGiftButton();
		};
		// The tap guide points at the OK button. SetFirstTips on the next call runs right after
		// the dialog opens, not after it closes.
		SetGuideToOkOnlyDialog(dialog);



		// 更新なしで不可解除.

		_pageItemHome.SetFirstTips();

	}



	/// <summary>

	/// ガイドエフェクトのディレイ.

	/// </summary>

	private IEnumerator FirstGuideDelay(DialogBase dialog, float delayTime)

	{

		yield return new WaitForSeconds(delayTime);

		// The guide is placed only if the dialog reference is still non-null after the delay.
		if(dialog != null)

		{

			SetGuideToOkOnlyDialog(dialog);

		}

	}



	/// <summary>

	/// 任意のダイアログに「OK」ガイドを表示.

	/// </summary>

	/// <param name="dialog">Dialog.</param>

	public void SetGuideToOkOnlyDialog(DialogBase dialog)

	{

		// Puts the guide at X -95 relative to button 1, rotated -90 degrees around Z.
		SetGuideEffect(dialog.Btn1GameObject.transform, new Vector3(-95f,0f,0f), -90f);

		// Appended with +=, so each call adds one more handler. On close start, the handler moves
		// the effect under this object's parent and hides it.
		dialog.OnCloseStart += delegate {

			FirstGuidEffect.transform.parent = transform.parent;

			FirstGuidEffect.gameObject.SetActive(false);

		};

	}





	/// <summary>

	/// マイページのボタンを押下不可にする.

	/// </summary>

	public void SetTutorialMode()

	{

		Wizard.Footer footer = UIManager.GetInstance()._Footer;

		for (int i = 0; i < footer._underButtons.Length; i++)
		{

			// Every footer button is disabled with its colour change; FinishFirstTips re-enables
			// the same range.
			footer.SetButtonEnableColorChange(i, false);
		}
		TopBar.BuyCrystalButton.isEnabled = false;



		// Home, footer badges and the solo play icon are put into their tutorial state as well.
		_homeStatic.SetTutorialMode();



		// ここでバッヂを消しておく

		UIManager.GetInstance()._Footer.UpdateArenaBadgeIcon();

		UIManager.GetInstance()._Footer.SoloPlayIconDisp(false);

	}



	/// <summary>

	/// 最初の操作を終了させる.

	/// </summary>

	public void FinishTutorialMode()

	{

		// Re-enables only the crystal button and the home tips. The footer buttons are re-enabled
		// by FinishFirstTips.
		TopBar.BuyCrystalButton.isEnabled = true;

		_homeStatic.FinishFirstTips();

	}



	/// <summary>

	/// チュートリアル時のダイアログを生成.

	/// </summary>

	/// <returns>The dialog for tutorial.</returns>

	public static DialogBase CreateDialogForTutorial()

	{

		var dialog = UIManager.GetInstance().CreateDialogClose (false, false);

		int SystemUILayer = LayerMask.NameToLayer(MYPAGE_LAYER_NAME);

		// Depth 3000 puts the dialog above the other my-page panels that use lower depths. The
		// dialog and its back view both use the MyPage layer.
		dialog.SetPanelDepth(TUTORIAL_DIALOG_DEPTH, false);

		dialog.gameObject.SetLayer(SystemUILayer);

		dialog.SetBackViewLayer(SystemUILayer);



		return dialog;

	}



	/// <summary>

	/// ガイド終了.

	/// FinishTutorialModeよりも序盤のガイドタイミング用のメソッド.

	/// 序盤ではボタンが有効になるため、ここでは操作終了比と組み合わせて使用する.

	/// </summary>
	public void FinishFirstTips()

	{

		// チュートリアル中かどうか

		if(!IsFirstGuid)

		{

			// Does nothing once the tutorial step is 100.
			return;

		}



		// ガイドエフェクトの削除

		ResetFirstGuide();



		// ボタンを押下可にする

		Wizard.Footer footer = UIManager.GetInstance()._Footer;

		for (int i = 0; i < footer._underButtons.Length; i++)
		{

			footer.SetButtonEnableColorChange(i, true);
		}

		// Restores exactly what SetTutorialMode disabled in the footer and top bar, then notifies
		// home.
		TopBar.BuyCrystalButton.isEnabled = true;

		// ホーム画面の終了通知

		_pageItemHome.FinishFirstTips();

	}



	/// <summary>

	/// ガイド位置をリセットする

	/// </summary>

	public void ResetFirstGuide()

	{

		if(FirstGuidEffect != null)

		{

			// Stops the effect and returns it to the parent saved in Setup. Its active state is
			// not changed here.
			FirstGuidEffect.Stop();

			FirstGuidEffect.transform.parent = _firstGuidEffectParent;

		}

	}

	#endregion









	/// <summary>

	/// マイページ情報取得.

	/// </summary>

	/// <returns>The my page info.</returns>

	private IEnumerator GetMyPageInfo()

	{
// The wait loop below ends as soon as NetworkManager exists or IS_LOAD_ALLDONE is true.
LocalLog.AddRoomCreateLog("GetMyPageInfo1 ");



		// GameMgrの起動待ち

		while(Cute.Toolbox.NetworkManager == null && !Global.IS_LOAD_ALLDONE)

		{

			yield return null;

		}

		// The currency labels and rank are hidden until the response has arrived, then shown again
		// further down.
		TopBar.NameLabel.text = PlayerStaticData.UserName;



		// ルピー所持数とクリスタル所持数を非表示

		TopBar.RupyLabel.gameObject.SetActive(false);

		TopBar.CrystalLabel.gameObject.SetActive(false);



		// ランク部分を非表示

		TopBar.RankTexture.gameObject.SetActive(false);

		TopBar.SetActiveBattlePoint(false);



		// 通信中の表示とキー操作禁止フラグを立てる

		UIManager uiMgr = UIManager.GetInstance();

		// Shows a loading overlay and blocks input; closeInSceneCenterLoading near the end of this
		// method removes it.
		uiMgr.createInSceneCenterLoading(false, false, true);



		// 実行ログの送信

		if (TaskManager.GetInstance ().IsMyPageSend ())
		{
			// The last trace log is sent only when TaskManager reports a my-page send.
			LocalLog.SendLastTraceLog (null);
		}


LocalLog.AddRoomCreateLog("GetMyPageInfo2 ");

		// 大会情報のリセットチェック

		yield return StartCoroutine(Wizard.MasterResetMonthTask.MasterReset());



		// マイページ画面の初期化タスク起動.

		Wizard.MyPageTask task = GameMgr.GetIns ().GetMyPageTask ();

		task.SetParameter ();



		// OnRequestMyPageLoad sets the invite flags and counts and raises IsMyPageRequestEnd.
		yield return StartCoroutine (
			Cute.Toolbox.NetworkManager.Connect (task, OnRequestMyPageLoad));



		// レスポンスが正常値になるかタスクが失敗するまで待つ

		while (!task.isServerResultCodeOK () || task.IsResourceVersionUpError)

		{

			// Loops while the result code is not OK or the resource version error flag is set. It
			// exits only when the code is OK and that flag is clear.
			yield return null;

		}



LocalLog.AddRoomCreateLog("GetMyPageInfo3 ");


		// 特別賞報酬情報をコピー

		WinnerRewardInfoCopy.Clear();

		// Cleared before refilling, so repeated setups do not pile up entries. The list itself is
		// separate, but its elements are the same objects as in the notification data.
		foreach (Wizard.CampaignRewardInfo info in Wizard.Data.MyPageNotifications.data.CampaignBattleWin.RewardList)

		{

			WinnerRewardInfoCopy.Add(info);

		}



		// 中央カードの生成

		bool finishDeckInfoTask = false;

		// The callback fires once the centre cards are built; the loop below waits for it.
		_homeStatic.CenterCardCreateStart(() => { finishDeckInfoTask = true; });



		while (!finishDeckInfoTask)

		{

			yield return null;

		}



		// クリスタル訴求の初期化

		yield return StartCoroutine(_pageItemShop.CrystalAppeal.Initialize(Wizard.Data.MyPage.data.ServerUnixTime));



		// ルピー所持数とクリスタル所持数を表示

		TopBar.RupyLabel.gameObject.SetActive(true);

		TopBar.CrystalLabel.gameObject.SetActive(true);



LocalLog.AddRoomCreateLog("GetMyPageInfo4 ");


		// バトル結果

		if (Wizard.Data.MyPage.data.IsExistUnfinishedBattle)

		{

			// 終了すべきバトルがある：指定時間待ってからバトル終了APIを叩く。

			DateTime currentTime = DateTime.Now;

			// Waits BattleFinishWaitTime milliseconds, measured with DateTime.Now. A value of
			// 1500, for example, holds about 1.5 seconds of frames.
			while( (DateTime.Now - currentTime).TotalMilliseconds < Wizard.Data.MyPage.data.BattleFinishWaitTime )

			{

				yield return null;

			}



			Wizard.MyPageFinishBattleTask finishBattleTask = new Wizard.MyPageFinishBattleTask();

			finishBattleTask.SetParameter();



			// バトル結果を出した後に宝箱演出を出す

			if (Wizard.Data.TreasureBoxCp.IsReceivable)

			{

				_treasureBoxCpRewardDialogClosed = false;

				// When a box is receivable, the box sequence waits until the unfinished battle
				// dialog closes. It is started on UIManager.
				finishBattleTask.UnfinishedBattleDialogCloseCallBack = ()=>{

					UIManager.GetInstance().StartCoroutine(OpenTreasureBoxCpTreasureBox());

				};



			}



			yield return StartCoroutine(

				Cute.Toolbox.NetworkManager.Connect(finishBattleTask, null, null, null));



			// Waits until the finish-battle task returns an OK result code.
			while (!finishBattleTask.isServerResultCodeOK ())

			{

				yield return null;

			}

		}

		else if (Wizard.Data.MyPage.data.IsExistUnfinishedRoom)

		{

			// 終了していないバトルが存在した場合 → バトル申請時に既に実施済みのため対応不要

		}



		// 箱演出

		if(Wizard.Data.TreasureBoxCp.IsReceivable && 

		   !Wizard.Data.MyPage.data.CanGiveDailyLoginBonus &&

		   !Wizard.Data.MyPage.data.IsExistUnfinishedBattle)

		{

			// This path needs no unfinished battle, and the earlier one needs one, so at most one
			// of them starts the box sequence per pass. It is also skipped while a daily login
			// bonus is pending.
			_treasureBoxCpRewardDialogClosed = false;

			UIManager.GetInstance().StartCoroutine(OpenTreasureBoxCpTreasureBox());

		}



		// 通信中の表示を消すとキー操作禁止フラグを落とす.

		LocalLog.AddRoomCreateLog("GetMyPageInfo5 ");

		// Removes the loading overlay and input lock created at the start of this method.
		uiMgr.closeInSceneCenterLoading(true, false);



		// ランクの表示を再会

		TopBar.RankTexture.gameObject.SetActive(true);

		TopBar.SetActiveBattlePoint(true);



		// ランクの再取得

		Format rankFormat = PlayerStaticData.HighRankFormat();

		// rankFormat chooses both the rank texture and, below, whether master points or battle
		// points are shown.
		PlayerStaticData.LoadUserRankTexture(rankFormat);



		// 徽章もを表示させる

		PlayerStaticData.AttachUserEmblemTexture(TopBar.EmblemTexture, PlayerStaticData.EmblemTexSize.M);

		// ランクは大きさをマニュアルで変える

		PlayerStaticData.AttachUserRankTexture(TopBar.RankTexture, PlayerStaticData.RankTexSize.S);

		// ポイントの表示の再会

		if(PlayerStaticData.IsMasterRank(rankFormat))

		{

			// マスター(ポイント)

			TopBar.SetBattlePoint(PlayerStaticData.UserMasterPointHighAllFormat(), PlayerStaticData.IsMasterRank(rankFormat));

		}

		else

		{

			// 通常(順位)

			TopBar.SetBattlePoint(PlayerStaticData.UserBattlePointHighFormat(), PlayerStaticData.IsMasterRank(rankFormat));

		}



		// ChangeMenuが呼ばれるまで待つ

		while (!_changeMenuCalled)

		{

			yield return null;

		}

		// Cleared right after the wait, so the next setup waits for a fresh ChangeMenu call.
		_changeMenuCalled = false;



		// 各ページに取得完了を知らせる。

		foreach(var pageItem in _pageItem)

		{

			// Every page item is told that my-page data has arrived.
			pageItem.OnMyPageInfoReceive();

		}

	}





	/// <summary>

	/// 寄付宝箱演出の実施

	/// </summary>

	private IEnumerator OpenTreasureBoxCpTreasureBox()

	{

		// The back key stays off until RunHideBoxEffect turns it back on.
		GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;



		// ルピー数更新演出

		int rupyNumBeforeOpenTreasureBox	= PlayerStaticData.UserRupyCount;



		// 宝箱用通信

		var treasureBoxCpOpentask = new MypageTreasureBoxCpOpenTask();

		treasureBoxCpOpentask.SetParameter();

		// In the callback, the Arena atlas bundle is loaded first, then the box effect runs, then
		// the reward dialog, then cleanup and a rupy label update.
		yield return StartCoroutine(

			Cute.Toolbox.NetworkManager.Connect(treasureBoxCpOpentask, (code) => {

				// 箱リソースを先にロードしておく

				string atlasName = UIManager.GetInstance().GetSceneAssetPath(Wizard.UIAtlasManager.AssetBundleNames.Arena);

				// Recorded so UnloadResource frees this bundle with the rest.
				_loadFileList.Add(atlasName);

				UIManager.GetInstance().StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetAsync(

					atlasName,

					()=>{

						// The path is rebuilt with true as the last argument to fetch the object
						// inside the loaded bundle. LoadResource pairs false and true the same way
						// with GetResourcePath.
						atlasName = UIManager.GetInstance().GetSceneAssetPath(Wizard.UIAtlasManager.AssetBundleNames.Arena, null, true);

						UIAtlas arenaAtlas = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(atlasName).GetComponent<UIAtlas>();

						// These coroutines run on UIManager rather than on this object.
						UIManager.GetInstance().StartCoroutine(

							RunOpenBoxEffect(

								treasureBoxCpOpentask.Result,

								arenaAtlas,

								rupyNumBeforeOpenTreasureBox, 

								()=>{

									CreateTreasureBoxCpRewardDialog(

										treasureBoxCpOpentask.Result,

										()=>{

											// Runs from the endAction of
											// CreateTreasureBoxCpRewardDialog, which is called
											// right after the dialog is built.
											RunHideBoxEffect();



											UIManager.GetInstance().UpDateRupyNum();

										});

								}));

					}));

			}, null, null));

	}



	/// <summary>

	/// マイページ取得のレスポンス受信時.

	/// </summary>

	private void OnRequestMyPageLoad(NetworkTask.ResultCode error)

	{

		// 招待情報の設定

		if (Wizard.Data.Load.data._receiveInviteCount > 0)

		{

			// The invite flag is true when at least one invite has been received.
			_isEnableRoomInvite = true;
		}

		else

		{

			_isEnableRoomInvite = false;

		}



		// 特別賞リワードが取得できているかどうか

		bool isTreasureBoxReadyToOpen = false;

		if (Wizard.Data.MyPageNotifications.data.CampaignBattleWin.SpecialTreasureInfo != null)

		{

			// The treasure flag stays false when there is no special treasure info.
			isTreasureBoxReadyToOpen = Wizard.Data.MyPageNotifications.data.CampaignBattleWin.SpecialTreasureInfo.IsTreasureBoxReadyToOpen;

		}



		// The footer invite icon shows if either flag is true. RefreshInviteIcon repeats this
		// logic through ReceivedInvite.
		UIManager.GetInstance()._Footer.InviteIconDisp(_isEnableRoomInvite || isTreasureBoxReadyToOpen);


		UpdateCrystalCount();

		UpdateRupyCount();

		// Set last, so OnMyPageOpen resumes only after flags and counts are updated.
		IsMyPageRequestEnd = true;

	}






	/// <summary>

	/// マイページアイテムのカードの読み込みリクエスト

	/// </summary>

	private void LoadResource()

	{

		UIManager uiManager = UIManager.GetInstance();

		// Collects every panel, across all items, that has a file path and a texture widget.
		Cute.ResourcesManager resourceManager = Cute.Toolbox.ResourcesManager;



		List<MyPageCardPanel> cardPanelList = new List<MyPageCardPanel>();



		// ロードが必要なテクスチャ情報を取得

		foreach (MyPageItem item in _pageItem)

		{

			foreach(MyPageCardPanel panel in item.CardPanelList )

			{

				// Panels without a path or texture widget are skipped and get no lock.
				if( !string.IsNullOrEmpty(panel.FilePath) && panel.Texture != null)

				{

					string path = panel.GetResourcePath(false);



					// The path built with false goes into the load group. _loadFileList may
					// already hold the tutorial effect files, so those load in the same group.
					_loadFileList.Add(path);

					cardPanelList.Add(panel);

					// One view-change lock per queued panel, released one per panel in the
					// callback. With three panels, for example, the count rises by 3 and falls by
					// 3.
					uiManager.Force_Increment_LockCountChangeView();

				}

			}

		}



		// リソースのロードをかける

		resourceManager.StartCoroutine_LoadAssetGroupSync(_loadFileList, () =>

		{

			// Set before the textures are assigned. Setup's wait loop can only see it on a later
			// frame, after this callback has finished.
			_loadResourceFinish = true;



			// ロードが終わったら取得したアセットを ID に合致するテクスチャ UI に貼り付け

			int index	= 0;

			int max		= cardPanelList.Count;



			for(; index < max; index++ )

			{

				MyPageCardPanel panel = cardPanelList[index];



				// The path built with true loads the texture object out of the group that was just
				// loaded.
				string path = panel.GetResourcePath(true);



				panel.Texture.mainTexture = resourceManager.LoadObject(path) as Texture;



				uiManager.Force_Decrement_LockCountChangeView();

			}

		}, true);

	}



	/// <summary>
	/// カードパネルの壁紙を貼り付ける。
	/// </summary>
	private void AttachCardPanelTexture()
	{
		// ロード済みのテクスチャを貼り付ける
		foreach (MyPageItem item in _pageItem)
		{
			foreach (MyPageCardPanel panel in item.CardPanelList)
			{
				// Uses the same filter as LoadResource, so the same panels receive textures.
				if (string.IsNullOrEmpty(panel.FilePath) || panel.Texture == null)
				{
					continue;
				}

				panel.AttachCardPanelTexture();
			}
		}
	}

	/// <summary>

	/// ロードしたリソースを解放する

	/// </summary>

	private void UnloadResource()

	{

		// Frees every group recorded here, including tutorial effects and the Arena atlas, then
		// empties the list.
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadFileList);

		_loadFileList.Clear();

	}



	/// <summary>

	/// ホーム画面の各カードを作り直す.

	/// </summary>

	public void ReloadCardCircle()

	{

		_homeStatic.ReloadCardCircle();

	}



	/// <summary>

	/// 各カードの変更フラグを立てる.

	/// </summary>

	public static void SetEnableReloadCard()

	{

		if (Instance == null)

		{

			return;

		}



		// Only sets the flag when the screen exists; OnMyPageOpen later rebuilds the cards and
		// clears it.
		Wizard.Data.MyPage.CardUpdateFlag = true;

	}



	/// <summary>

	/// 現在所持しているカードの総計数.

	/// </summary>

	/// <returns>The detail card count.</returns>

	public int GetDetailCardCount()

	{

		return _homeStatic.GetDetailCardCount();

	}







	/// <summary>

	/// ネームウィンドウを非表示にする

	/// </summary>

	private void HideNameWindow()

	{

		// The target is the current local X minus 450, a relative move. SetNameBarEnable returns
		// the window to the saved default X rather than adding 450 back.
		iTween.MoveTo(TopBar.NameWindowObject, iTween.Hash(

			"x",		TopBar.NameWindowObject.transform.localPosition.x - TWEEN_DISTANCE_X_MOVE_NAME_FRAME,

			"time",		TWEEN_TIME_TOP_BAR,

			"delay",	TWEEN_DELAY_MOVE_NAME_FRAME,

			"islocal",	true,

			"easetype",	iTween.EaseType.easeOutExpo));

	}



	/// <summary>

	/// 指定オブジェクトのtweenを削除する

	/// </summary>

	/// <param name="obj"></param>

	public void RemoveTween(GameObject obj)

	{

		// Only the first iTween component found on the object is destroyed.
		iTween tween = obj.GetComponent<iTween>();

		if (tween != null)

		{

			Destroy(tween);

		}

	}





	/// <summary>

	/// 戻るボタンを有効にする

	/// </summary>

	public void SetBackButtonEnable()

	{

		HideNameWindow();

		TopBar.SetBackButtonActive(true);



		// タイトルと戻るボタンのコンポーネントが存在した場合は削除

		RemoveTween(TopBar.TitleObject.gameObject);

		// Running tweens are removed first, so the slides below are not mixed with earlier ones.
		// RestorePosition is called after removal and before the new tweens.
		RemoveTween(TopBar.BackButton.gameObject);



		// 現在の位置を退避

		TopBar.RestorePosition();



		// タイトルと戻るボタンをスライド表示

		iTween.MoveFrom(TopBar.TitleObject, iTween.Hash(

			"y",		TopBar.TitleObject.transform.localPosition.y + TWEEN_DISTANCE_Y_BACK_BUTTON,

			"time",		TWEEN_TIME_TOP_BAR,

			"delay",	TWEEN_DELAY_BACK_BUTTON,

			"islocal",	true,

			"easetype",	iTween.EaseType.easeOutExpo ));



		// MoveFrom starts each object 500 above its current Y and slides it down to that position
		// over 0.3 s, after a 0.1 s delay.
		iTween.MoveFrom(TopBar.BackButton.gameObject, iTween.Hash(

			"y",		TopBar.BackButton.transform.localPosition.y + TWEEN_DISTANCE_Y_BACK_BUTTON,

			"time",		TWEEN_TIME_TOP_BAR,

			"delay",	TWEEN_DELAY_BACK_BUTTON,

			"islocal",	true,

			"easetype",	iTween.EaseType.easeOutExpo ));

	}



	/// <summary>

	/// 名前を有効の状態にする

	/// </summary>

	public void SetNameBarEnable()

	{

		iTween.MoveTo(TopBar.NameWindowObject, iTween.Hash(

			"x",		_nameWindowDefaultX,

			"time",		TWEEN_TIME_TOP_BAR,

			"delay",	0,

			"islocal",	true,

			"easetype",	iTween.EaseType.easeOutExpo));



		// Reverses SetBackButtonEnable: the name window returns to its default X and the back
		// button is turned off.
		TopBar.SetBackButtonActive(false);



		// ホームに戻った時の上バーのモードをホーム画面用に変更する

		TopBar.ChangeNameWindowMode();

	}





	/// <summary>

	/// メニュを変更する.

	/// </summary>

	/// <param name="index">Index.</param>

	/// <param name="isCutCardMotion">If set to <c>true</c> is cut card motion.</param>

	public void ChangeMenu(int index, bool isCutCardMotion = false)

	{

		// 現在のページ番号を更新する

		UIManager.GetInstance()._Footer.UpdateCurrentIndex(index);



		SetNameBarEnable();

		// Resets the back button on every page change, so any handler a page installed is
		// replaced.
		SetDefaultBackButtonHandler();



		// 前回開いていたページを非表示化する

		if (!_isFirstChangeMenuCall)

		{

			// On the first call nothing has been shown yet, so nothing is hidden.
			if (_currentIndex >= 0 && _currentIndex < _pageItem.Length)

			{

				_pageItem[_currentIndex].Hide();



				// Home exit handling runs only when leaving home for another index, not when home
				// is re-selected.
				if (_currentIndex == HOME_INDEX && _currentIndex != index)

				{

					OnChangeFromHome();

				}

			}

		}



		// カレントページを変更して表示する

		_currentIndex = index;

		// _currentIndex takes the new value even when it is outside 0 to 6; only in-range values
		// show a page.
		if (index >= 0 && index < _pageItem.Length)

		{

			_pageItem[index].Show(isCutCardMotion);

		}



		// 背景変更(ホームはカスタム背景を利用する)

		bool isEnable = (index == HOME_INDEX);

		// The magic circle is shown on every page except home.
		CommonBackGround.Instance.SetMagicCircle(!isEnable);

		Convention.Offline.IsConventionMode = false;



		// フラグ更新

		_changeMenuCalled = true;

		// Setting _changeMenuCalled releases the wait in GetMyPageInfo.
		_isFirstChangeMenuCall = false;

	}





	/// <summary>

	/// ホームから別画面に遷移した際の処理

	/// </summary>

	private void OnChangeFromHome()

	{

		// カスタム背景が設定されていないので、特に動作を行わない

		if (_customBGControl == null)

		{

			return;

		}



		// ランダムの場合は抽選しなおし

		if (Wizard.Data.MyPage.data.BGInfo.BGType == Wizard.MyPageDetail.BGType.RandomBG)

		{

			// A random background is drawn again each time home is left.
			RemakeCustomBgForRandom();

		}



		// 選択してる場合のみアニメーション付きで退場



		if (Wizard.Data.MyPage.data.BGInfo.BGType == Wizard.MyPageDetail.BGType.CustomBG)

		{

			// Only a chosen custom background fades out here. The random case is handled by
			// RemakeCustomBgForRandom.
			_customBGControl.FadeOut();

		}



		// 他ページは動物・魔法陣表示とする

		CommonBackGround.Instance.EffectVisible = true;

	}



	/// <summary>

	/// カスタム背景を作り直した時の処理

	/// </summary>

	private void OnRemakeCustomBg()

	{

		_remakeCustomBgCount++;
		
		if (_remakeCustomBgCount >= BG_REMAKE_RELEASE_MEMORY_COUNT)
		{
			_remakeCustomBgCount = 0;
			// Count example: rebuilds 1 to 49 only increase the counter; the 50th resets it to 0
			// and releases memory.
			ReleaseMemory (true);
		}

	}



	/// <summary>

	/// 未使用メモリの解放の開放.

	/// Resources.UnloadUnusedAssetsのみは強力性がない問題があるので、

	/// GCのコレクトも同時に呼ぶ

	/// </summary>

	/// <param name="runGCCollect">If set to <c>true</c> run GC collect.</param>

	private static void ReleaseMemory (bool runGCCollect)

	{

		// Runs on UIManager, so it works from this static method and outlives this object.
		UIManager.GetInstance ().StartCoroutine (ReleaseMemoryBody (runGCCollect));

	}



	/// <summary>

	/// メモリの開放処理本体.

	/// </summary>

	/// <returns>The memory body.</returns>

	/// <param name="runGCCollect">If set to <c>true</c> run GC collect.</param>

	private static IEnumerator ReleaseMemoryBody (bool runGCCollect)

	{

		// このフレームの表示がされてから削除

		yield return Resources.UnloadUnusedAssets ();



		// GCのコレクトも同時に呼ぶ

		if (runGCCollect)

		{

			// The collection runs after UnloadUnusedAssets has completed.
			System.GC.Collect();

		}

	}





	/// <summary>

	/// カスタム背景ページがランダム背景になった時の処理.

	/// ランダム再抽選

	/// </summary>

	private void RemakeCustomBgForRandom()

	{

		string targetId = MyPageItemHome.DecideRandomBG(Wizard.Data.MyPage.data.BGInfo.RandomIdList);



		// 再抽選しても結果が変わらない場合は何もしない

		if ((_customBGControl != null)

			&& (targetId == _customBGControl.Id))

		{

			// If the draw returns the current id, the control only fades out and is kept.
			_customBGControl.FadeOut();

			return;

		}



		// 既存のものは削除

		_customBGControl.FadeOutDestroy();

		_customBGControl = null;



		// 新しく作成する

		_customBGControl = NGUITools.AddChild(_customBGControlOriginal.transform.parent.gameObject, _customBGControlOriginal.gameObject).GetComponent<Wizard.MyPageCustomBGControl>();

		_customBGControl.gameObject.SetActive(true);



		// Touches stay blocked until the new background finishes loading.
		UIManager.GetInstance().OpenNotTouch();



		_customBGControl.Load(

			targetId, 

			false, 

			() => {

				// The callback unblocks touch and counts the rebuild.
				UIManager.GetInstance().offNotTouch();

				OnRemakeCustomBg();

			});

	}



	/// <summary>

	/// 戻るボタンの初期状態

	/// </summary>

	public void SetDefaultBackButtonHandler()

	{

		// The default back action shows the current page again with no card cut, restores the name
		// bar and plays the switch sound.
		TopBar.SetBackButtonEvent(null, UIManager.ViewScene.None, new EventDelegate(() => 

		{

			// マイページに戻る

			_pageItem[_currentIndex].Show(false);

			SetNameBarEnable();



			// サウンドを再生

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SWITCH_MENU , false);	

		}));

	}



	/// <summary>

	/// フリーマッチを行う.

	/// </summary>

	public void GoToFreeMatch()

	{

		// The back button is enabled before the battle item opens free match; GoToRoomMatch does
		// the same.
		SetBackButtonEnable();

		_pageItemBattle.GoToFreeMatch();

	}



	/// <summary>

	/// ルームマッチを行う

	/// </summary>

	public void GoToRoomMatch()

	{

		SetBackButtonEnable();

		_pageItemBattle.GoToRoomMatch();

	}


	public void SetAfterSpecialWinRewardOpened()

	{
		// Hides the special win icon, then redraws the campaign display on both the battle and
		// arena items.
		_pageItemBattle.SpecialWinRewardIconActive(false);
		_pageItemBattle.RedrawBattleCampaign();
		_pageItemArena.RedrawBattleCampaign();
	}


	/// <summary>

	/// 練習場のタイプ選択.

	/// </summary>

	public void GoToPracticeTypeSelect()

	{

		_pageItemSoroPlay.GotoPracticeTypeSelect();

	}



	/// <summary>

	/// 挑戦メニューを表示する

	/// </summary>

	public void GoToChallengeMenu()

	{

		_pageItemArena.GoToChallengeMenu();

	}



	/// <summary>

	/// 闘技場を行う.

	/// </summary>

	public void GoToColosseum(bool isColosseumTask = true)

	{

		// isColosseumTask is passed through unchanged to the arena item.
		_pageItemArena.GoToColosseum(isColosseumTask);

	}


	/// <summary>

	/// 大会一覧を表示する

	/// </summary>

	public void GoToCompetition()

	{

		_pageItemArena.GoToCompetition();

	}



	/// <summary>

	/// みんなで対戦の一覧画面.

	/// </summary>

	public void GoToConventionListMenu()

	{

		_pageItemArena.GoToConventionListMenu();

	}



	/// <summary>

	/// みんなで対戦の大会詳細.

	/// </summary>

	/// <param name="conventionInfo">Convention info.</param>

	public void GoToConventionActionMenu(ConventionInfo conventionInfo)

	{

		_pageItemArena.GoToConventionActionMenu(conventionInfo);

	}



	/// <summary>

	/// 集会所のメンバーのメニューに移動.

	/// </summary>

	public void GoToGatheringActionMenu()

	{

		_pageItemArena.GoToGatheringMenu();

	}



	/// <summary>

	/// ショップの補給書を表示する

	/// </summary>

	public void GoToShopSupply()

	{

		_pageItemShop.GoToShopSupply();

	}





	/// <summary>

	/// ショップのカードパネルを表示する

	/// </summary>

	public void GoToShopCard()

	{

		_pageItemShop.GoToShopCard();

	}





	/// <summary>

	/// カードデッキ情報を表示する

	/// </summary>

	public void GoToCardDeck()

	{

		_pageItemCard.GoToCardDeck();

	}



	/// <summary>

	/// マイページに変更するためのパラメータ

	/// </summary>

	/// <returns>The my page change parameter.</returns>

	/// <param name="index">Index.</param>

	/// <param name="isCutCard">If set to <c>true</c> is cut card.</param>

	private static UIManager.ChangeViewSceneParam CreateMyPageChangeParam(int index, bool isCutCard)

	{

		// Every call asks for the footer menu texture to be updated.
		return new UIManager.ChangeViewSceneParam

		{

			MyPageMenuIndex = index,

			IsCutCardMotion = isCutCard,

			IsUpdateFooterMenuTexture = true,

		};

	}





	/// <summary>

	/// シーン切り替え後にショップカード選択にする

	/// </summary>

	/// <param name="onChange">On type change.</param>

	public static void ChangeSceneAndBuyCard(Action onChange)

	{

		var param = CreateMyPageChangeParam(SHOP_INDEX, true);

		// Instance is read inside the callback, when the change has finished, not when this method
		// is called.
		param.OnFinishChangeView = () =>

		{

			Instance.GoToShopCard();

			onChange.Call();

		};

		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);

	}



	/// <summary>

	/// シーン切り替え後にショップ補給書メニューに行く

	/// </summary>

	/// <param name="onChange">On type change.</param>

	public static void ChangeSceneAndBuySupply(Action onChange)

	{

		// 購入終了後、ショップにカーソルを合わせておく

		UIManager.GetInstance()._Footer.UpdateCurrentIndex(SHOP_INDEX);



		// The footer is moved to the shop before the scene change starts.
		var param = CreateMyPageChangeParam(SHOP_INDEX, true);

		param.OnFinishChangeView = () =>

		{

			Instance.GoToShopSupply();

			onChange.Call();

		};

		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);

	}





	/// <summary>

	/// 告知を表示する.

	/// </summary>

	public void ShowBanner()

	{

		// Page items exist only between OpenSetup and onClose, hence the null check.
		if(_pageItemHome != null)

		{

			_pageItemHome.ShowBanner();

		}

	}



	/// <summary>

	/// 告知を非表示.

	/// </summary>

	public void HideBanner()

	{

		if(_pageItemHome != null)

		{

			_pageItemHome.HideBanner();

		}

	}



	/// <summary>

	/// ルーム招待通知のクリア

	/// </summary>

	public void RoomInviteClear()

	{

		// Only clears the flag; the footer icon is not updated here.
		_isEnableRoomInvite = false;

	}



	/// <summary>

	/// ギフト受け取り通知の受領時

	/// </summary>

	public void OnReadGift()

	{

		if(_pageItemHome != null)

		{

			_pageItemHome.OnReadGift();

		}

	}



	/// <summary>

	/// クリスタル購入ボタン

	/// </summary>

	private void OnClickCrystalBuyButton()

	{

		BuyCrystal.CreateBuyCrystal(true);

	}



	/// <summary>

	/// ネームウィンドウ押下時

	/// </summary>

	private void OnClickNameWindow()

	{

		// 初回操作中であるかチェック

		if(IsFirstGuid)

		{

			// Name window taps do nothing while IsFirstGuid is true.
			return;

		}



		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

		

		UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();

		param.IsUpdateFooterMenuTexture = true;



		// The magic circle is switched on when the view changes to the profile.
		param.OnChange = () => {

			CommonBackGround.Instance.SetMagicCircle(true);

		};

		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Profile, param);

	}



	/// <summary>

	/// クリスタル所持数更新

	/// </summary>

	public void UpdateCrystalCount()

	{

		UIManager.GetInstance().UpDateCrystalNum();

	}



	/// <summary>

	/// ルピー所持数更新

	/// </summary>

	public void UpdateRupyCount()

	{

		UIManager.GetInstance().UpDateRupyNum();

	}



	/// <summary>

	/// ミッション数更新

	/// </summary>

	public void UpdateMissionCount()

	{

		if(_pageItemHome != null)

		{

			_pageItemHome.UpdateMissionNumber();

		}

	}



	/// <summary>

	/// メンテの確認後に通知表示.

	/// </summary>

	/// <param name="notifications">Notifications.</param>

	public void ShowNotification( List<Wizard.NotificatonAnimation.Param> notifications )

	{

		// 通知がなければ表示しない

		if( notifications.Count == 0 )

		{

			// An empty list returns before the old notification is touched, so one already on
			// screen stays.
			return;

		}



		// 表示中だった場合は削除する

		if( _maintenanceNotification != null )

		{

			// Only one notification is kept: any existing one is destroyed before the new one is
			// made.
			Destroy( _maintenanceNotification.gameObject );

			_maintenanceNotification = null;

		}



		// 表示

		_maintenanceNotification = NGUITools.AddChild( gameObject, _maintenanceNotificationPrefab.gameObject ).GetComponent<Wizard.MyPageMaintenanceNotification>();

		// SystemUIレイヤーで表示する

		_maintenanceNotification.gameObject.layer = LayerMask.NameToLayer( "SystemUI" );

		// Only the root object's layer is set to SystemUI; the coroutine then plays the
		// notifications.
		StartCoroutine( _maintenanceNotification.Show( notifications ) );

	}




	/// <summary>

	/// 宝箱のボタンを押下した ⇒　「箱が開く演出」

	/// </summary>

	private IEnumerator RunOpenBoxEffect(MypageTreasureBoxCpOpenTask.MypageTreasureBoxCpOpenTaskData result, UIAtlas arenaAtlas, int rupyNumBeforeOpenTreasureBox, Action endAction)

	{

		// ルピー数更新演出

		UIManager.GetInstance().UpdateLastRupyNum(rupyNumBeforeOpenTreasureBox);

		// Waits for FadeOpen's fade to finish before showing the overlay.
		while (!IsFadeoutEnd)

		{

			yield return null;

		}



		UIManager.GetInstance().OpenNotTouch();

		// UIManager touch blocking and the collider both stay on until RunHideBoxEffect.
		_notTouchMypageCollider.enabled = true;



		yield return new WaitForSeconds(1f);



		// 画面全体を覆う黒塗り用エフェクトの作成

		_boxOpenEffectObj = NGUITools.AddChild(gameObject,

			Resources.Load("UI/layoutParts/RankWinnerRewardResultPanel") as GameObject);



		// The overlay prefab's NguiObjs are read by slot: sprites 0, 1 and 2 are background,
		// window and box; label 0 is the caption.
		NguiObjs objs = _boxOpenEffectObj.GetComponent<NguiObjs>();



		UISprite bg 		= objs.sprites[0];

		UISprite window 	= objs.sprites[1];

		UISprite box		= objs.sprites[2];

		box.atlas = arenaAtlas;



		UILabel label 		= objs.labels[0];

		label.text = Wizard.Data.SystemText.Get("TreasureBoxCp_0026");



		// 初期化

		UIPanel panel = _boxOpenEffectObj.GetComponent<UIPanel>();

		// The panel stays invisible while its parts are set up, and becomes visible when the
		// sequence starts.
		panel.alpha = 0f;



		// The grade maps through GRADE_TO_TREASURE_BOX_ID. A table value of 2, for example, gives
		// sprite box_2pick_02_close.
		box.spriteName = string.Format("box_2pick_0{0}_close",TreasureBoxCp.GRADE_TO_TREASURE_BOX_ID[result.Grade]); 

		// The effect name uses the table value plus one; a value of 2 gives cmn_arena_treasure_3.
		string loadEffectName = string.Format("cmn_arena_treasure_{0}",TreasureBoxCp.GRADE_TO_TREASURE_BOX_ID[result.Grade] + 1);



		List<string> loadList = new List<string>();

		loadList.Add(



			Cute.Toolbox.ResourcesManager.GetAssetTypePath(

				loadEffectName,

				Cute.ResourcesManager.AssetLoadPathType.Effect2D, false));



		// 宝箱のエフェクトを読み込んでから実行する

		yield return UIManager.GetInstance().StartCoroutine(

			Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList));



		// The effect asset is loaded with the false path and instantiated from the true path, the
		// same pairing used elsewhere.
		_treasureEffectObj = GameObject.Instantiate(

			Cute.Toolbox.ResourcesManager.LoadObject(

				Cute.Toolbox.ResourcesManager.GetAssetTypePath(

					loadEffectName,

					Cute.ResourcesManager.AssetLoadPathType.Effect2D, true)) as GameObject);



		// Parented under the overlay and placed on the SystemUI layer with it.
		_treasureEffectObj.transform.parent		= _boxOpenEffectObj.transform;

		GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_treasureEffectObj);

		_boxOpenEffectObj.SetLayer (LayerMask.NameToLayer ("SystemUI"));



		// 初期化

		bg.alpha	= 0f;

		box.alpha	= 0f;

		label.alpha	= 0f;



		// 演出開始

		panel.alpha = 1f;

		// Over 0.5 s the background fades to 0.65 alpha, and the caption and box fade to full.
		TweenAlpha.Begin(bg.gameObject,		0.5f, 0.65f);

		TweenAlpha.Begin(label.gameObject,	0.5f, 1f);

		TweenAlpha.Begin(box.gameObject,	0.5f, 1f);



		// ラベルの X 座標を 100 にして用意。

		label.transform.localPosition		= new Vector3(100f, 0f, 0f);

		// ウインドウ

		window.transform.localScale			= new Vector3(1f, 0.01f, 1f);

		// 箱の X 座標を 180 に。画面半分より少し外に配置。

		box.transform.localPosition			= new Vector3(180f, 0f, 0f);



		// ウインドウを広げたタイミングで、箱を飛ばし入り。

		// ラベルは左へ移動。

		iTween.MoveTo(

			label.gameObject, 

			iTween.Hash(

				"x",		20f,

				"time",		0.5f,

				"islocal", 	true,

				"easetype",	iTween.EaseType.easeOutExpo)

		);

		// Meanwhile the caption slides from X 100 to 20, the window's Y scale opens from 0.01 to
		// 1, and the box, set at X 180, moves to Y 20.
		iTween.ScaleTo(

			window.gameObject,

			iTween.Hash(

				"y",		1f,

				"time",		0.5f,

				"easetype",	iTween.EaseType.easeInOutExpo)

		);

		iTween.MoveTo(

			box.gameObject,

			iTween.Hash(

				"y",		20f,

				"time",		0.5f,

				"islocal",	true,

				"easetype",	iTween.EaseType.easeOutExpo)

		);



		// 箱が開くのを半分ぐらい待つ

		yield return new WaitForSeconds(0.8f);



		// 箱を中心に移動。

		// ラベルはディゾルブ消失。

		TweenAlpha.Begin(label.gameObject, 0.5f, 0f);

		// After 0.8 s the caption fades out and the box slides to X 0 over 0.7 s.
		iTween.MoveTo(

			box.gameObject,

			iTween.Hash(

				"x",		0f,

				"time",		0.7f,

				"islocal",	true,

				"easetype",	iTween.EaseType.easeInOutExpo)

		);

		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_2PICK_BOX_OPEN);



		// 箱移動終了まで待つ

		yield return new WaitForSeconds(1f);



		// 箱の位置に宝箱のエフェクト

		_treasureEffectObj.transform.localPosition	= box.transform.localPosition;

		// The effect sits where the box ended up, at scale 320 × 1.75 = 560. Together with the 1
		// s, 0.8 s, 1 s and 1.2 s waits, the sequence takes about 4 s plus load time.
		_treasureEffectObj.transform.localScale		= Vector3.one * 320f * 1.75f;

		_treasureEffectObj.SetActive(true);



		// 箱を非表示

		box.gameObject.SetActive(false);



		// 宝箱の演出終了まで待つ

		yield return new WaitForSeconds(1.2f);



		// 当選箱のダイアログ開始

		endAction.Call();

	}




	/// <summary>

	/// 宝箱報酬獲得ダイアログを開く.

	/// </summary>

	private void CreateTreasureBoxCpRewardDialog(MypageTreasureBoxCpOpenTask.MypageTreasureBoxCpOpenTaskData result, Action endAction)

	{

		// With no result or no rewards, the closed flag is set and endAction runs at once, without
		// a dialog.
		if (result == null || result.RewardDataList.Count() <= 0)

		{
			_treasureBoxCpRewardDialogClosed = true;
			endAction.Call();
			return;

		}





		// ネットワーク中のまま待機

		UIManager.GetInstance().createInSceneCenterLoading(false, false, true);



		// 報酬ダイアログを生成

		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);

		dialog.SetSize(DialogBase.Size.M);

		dialog.SetLayer(MYPAGE_LAYER_NAME);

		// Depth 1000 and sorting order 37 for the dialog; the reward content below uses depth 1005
		// on the same sorting order.
		dialog.SetPanelDepth(1000, true);

		dialog.SetTitleLabel(Wizard.Data.SystemText.Get("TreasureBoxCp_0001"));

		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

		dialog.SetPanelSortingOrder(MYPAGE_TREASURE_CP_REWARD_DIALOG);

		dialog.OnClose += () => {

			// The closed flag is reset only when the player closes the dialog.
			_treasureBoxCpRewardDialogClosed = true;

		};



		Wizard.RewardBase rewardBase = NGUITools.AddChild(dialog.gameObject, _rewardBase.gameObject).GetComponent<Wizard.RewardBase>();

		for (int i = 0; i < result.RewardDataList.Count; i++)

		{

			rewardBase.AddReward(result.RewardDataList[i]);

		}



		// 宝箱演出より下に配置する

		UIPanel panel = rewardBase.gameObject.GetComponent<UIPanel>();

		panel.sortingOrder = MYPAGE_TREASURE_CP_REWARD_DIALOG;

		panel.depth = 1005;



		rewardBase.EndCreate();

		// endAction runs right after the dialog is built, so the box overlay is removed while the
		// dialog is still open.
		endAction.Call();

	}



	/// <summary>

	/// 箱と宝箱の演出を削除する.

	/// </summary>

	private void RunHideBoxEffect()

	{

		_treasureEffectObj.SetActive(false);

		// Both objects are deactivated, then destroyed once touch blocking and the collider are
		// switched off.
		_boxOpenEffectObj.SetActive(false);



		UIManager.GetInstance().offNotTouch();

		_notTouchMypageCollider.enabled = false;


		Destroy (_boxOpenEffectObj);
		Destroy (_treasureEffectObj);

		// Re-enables the back key that OpenTreasureBoxCpTreasureBox disabled.
		GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;

	}



	// 更新を1回無視するフラグ
	private bool _isStopMyPageRefreshOnce = false;

	/// <summary>
	/// Invite/寄付宝箱/決起集会通知の更新停止用フラグをオンにする。
	/// </summary>
	public static void SetMyPageRefreshDisableOnce()
	{
		if (Instance == null)
		{
			return;
		}

		// The flag is consumed by the next focus gain in OnApplicationFocus.
		Instance._isStopMyPageRefreshOnce = true;
	}


	/// <summary>

	/// 連続通信しないように１回は無視するようにする用.

	/// </summary>

	/// <param name="focusStatus">If set to <c>true</c> focus status.</param>

	protected void OnApplicationFocus(bool focusStatus)

	{
		// 1回だけ更新を無視する
		if(focusStatus && _isStopMyPageRefreshOnce)
		{
			// Only a focus gain consumes the flag; a focus loss leaves it set.
			_isStopMyPageRefreshOnce = false;
			return;
		}


		// クリスタル購入ダイアログ実行中は行わない
		if (UIManager.GetInstance().IsCrystalDialogExe)
		{
			return;
		}



		// マイページ出ないと行わない
		if (UIManager.GetInstance().GetCurrentScene() != UIManager.ViewScene.MyPage)
		{
			return;
		}


		// フォーカス取得時以外、または送信停止中は送らない
		if (!focusStatus || BattleMenu.IsStopSendMyPageRefreshTask())
		{
			// The refresh is sent only on focus gain, and only when the battle item has not
			// stopped refresh sending.
			return;
		}


		// 接続中は行わない
		if (Cute.Toolbox.NetworkManager.isConnect
		|| Cute.Toolbox.NetworkManager.isTimeOut
		|| Cute.Toolbox.NetworkManager.isError)
		{
			return;
		}



		// マイページデータがない
		if (Wizard.Data.MyPage == null
		|| Wizard.Data.MyPage.data == null)
		{
			return;
		}



		Wizard.MyPageRefreshTask task = new Wizard.MyPageRefreshTask();
		task.SetParameter();

		// The refresh response updates the invite icon and gathering badges.
		StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode code) =>
		{
			// 招待タイミング
			RefreshInviteIcon();

			// 集会所通知
			RefreshGatheringNotification();
		
		},null,null));
	}


	/// <summary>
	/// 招待アイコンの更新.
	/// </summary>
	private void RefreshInviteIcon()
	{
		// 招待
		bool isInvite = false;
		if (Wizard.Data.Load.data._receiveInviteCount > 0)
		{
			isInvite = true;
		}


		// 寄付宝箱
		bool isTreasureBoxReadyToOpen = false;
		if (Wizard.Data.MyPageNotifications.data.CampaignBattleWin.SpecialTreasureInfo != null)
		{
			// The treasure flag stays false when there is no special treasure info.
			isTreasureBoxReadyToOpen = Wizard.Data.MyPageNotifications.data.CampaignBattleWin.SpecialTreasureInfo.IsTreasureBoxReadyToOpen;
		}


		// フッターアイコン
		ReceivedInvite(isInvite, isTreasureBoxReadyToOpen);

	}

	/// <summary>
	/// 決起集会のアイコン情報を更新.
	/// </summary>
	private void RefreshGatheringNotification()
	{
		// 集会所のプッシュ通知
		UIManager.GetInstance()._Footer.UpdateArenaBadgeIcon();

		// メニュー上部のオーラの表示状況を更新
		if (_pageItemArena != null)
		{
			// The arena item may be null while the screen is closed.
			_pageItemArena.ShowGatheringBadge();
		}
	}





	#region 招待通知



	/// <summary>

	/// 招待通知を受領

	/// </summary>

	/// <param name="isInvite">現在送られてきている通知</param>
	/// <param name="isTreasureBoxReadyToOpen">宝箱開封可否</param>
	public void ReceivedInvite( bool isInvite, bool isTreasureBoxReadyToOpen = false )

	{

		_isEnableRoomInvite = isInvite;

		// The footer icon shows if either flag is true, but only the invite flag is stored.
		UIManager.GetInstance()._Footer.InviteIconDisp(isInvite || isTreasureBoxReadyToOpen);

	}



	/// <summary>

	/// SpecialWin 報酬を開封した後のアイコン更新.

	/// </summary>

	public void SpecialWinRewardOpened()

	{

		bool isInvite = _isEnableRoomInvite;



		// The icon now depends on the invite flag alone, because the special win reward has been
		// opened.
		UIManager.GetInstance()._Footer.InviteIconDisp( isInvite );

	}





	#endregion



	/// <summary>

	/// 最上層のマイページに対する呼び出し禁止

	/// </summary>

	/// <returns>The not touch mypage collider.</returns>

	public BoxCollider GetNotTouchMypageCollider()

	{

		return _notTouchMypageCollider;

	}



	/// <summary>

	/// 集会所のマッチング通知を設定する.

	/// </summary>

	public void SetGatheringPush( bool isNotification )

	{

		Wizard.Data.MyPageNotifications.data.GatheringMyPageInfo.IsMatchingNotification = isNotification;

		// Stores the flag in shared notification data, then refreshes the arena badge, which reads
		// it.
		UIManager.GetInstance()._Footer.UpdateArenaBadgeIcon();

	}



	/// <summary>

	/// ガイドエフェクトをセットする.

	/// </summary>

	public void SetGuideEffect(Transform parent, Vector3 localPosition, float rotation)

	{

		if(FirstGuidEffect == null)

		{

			// Does nothing before Setup has created the effect, which happens only in the
			// tutorial.
			return;

		}



		FirstGuidEffect.gameObject.SetActive(true);

		FirstGuidEffect.transform.parent = parent;

		FirstGuidEffect.transform.localPosition = localPosition;

		FirstGuidEffect.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);

		// The effect takes the parent's layer so it draws with that object; the Z rotation is
		// given in degrees.
		FirstGuidEffect.gameObject.SetLayer(parent.gameObject.layer);

	}



}
