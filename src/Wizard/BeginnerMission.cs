/*
 * Shows the beginner mission board: two tabs, beginner missions and friend missions, each listing
 * missions and letting the player send or cancel friend requests from a row. On open it adds the
 * top bar and runs Init, which fetches both mission sets from the server, lays the screen out by
 * whether beginner data came back, builds four reusable plates and shows one tab. The two mission
 * data fields and _currentType are shared state that tab clicks, scroll-item callbacks and every
 * refresh read. Each friend action goes through a chain of dialogs and requests that ends by
 * refetching mission info and redrawing the current tab.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// [メインボード]初心者ミッション一覧
	/// </summary>
	public class BeginnerMission : UIBase
	{
		/// <summary>
		/// 初心者ミッション
		/// フレンドミッション
		/// </summary>
		public enum MissionType
		{
			/// <summary>
			/// Used both to pick the tab here and as the argument to each plate's SetData, where it
			/// decides which friend controls a row shows.
			/// </summary>
			BeginnerMission = 0,
			FriendMission,
		}

		// チュートリアル種族：フレンドリストが上へずれる幅
		private const int NOT_BEGINNER_DIFF_SIZE = 54;

		// チュートリアル種族：背景の高さ
		private const int MAIN_BG_HEIGHT_BEGINNER = 400;

		// チュートリアル種族：ヘッダーのY位置
		private const int HEAD_POS_Y_BEGINNER = 0;

		// チュートリアル種族：スクロールバーの背景の高さ
		private const int SCROLL_BAR_BG_HEIGHT_BEGINNER = 312;

		// チュートリアル種族：スクロールバーの前景の高さ
		private const int SCROLL_BAR_FG_HEIGHT_BEGINNER = 316;

		/// <summary>
		/// 現在のタグタイプ
		/// </summary>
		private MissionType _currentType;

		/// <summary>
		/// ミッション一覧背景
		/// </summary>
		[SerializeField]
		private UISprite _spriteMissionListBG;

		/// <summary>
		/// ヘッダー
		/// </summary>
		[SerializeField]
		private GameObject _objMissionListHead;

		/// <summary>
		/// 開催期間文
		/// </summary>
		[SerializeField]
		private UILabel _labelMissionPeriod;

		/// <summary>
		/// ミッション説明
		/// </summary>
		[SerializeField]
		private UILabel _labelMissionDescription;

		/// <summary>
		/// クリアしたミッション数
		/// </summary>
		[SerializeField]
		private UILabel _labelClearedNum;

		/// <summary>
		/// はじめてのタグボタン
		/// </summary>
		[SerializeField]
		private UIButton _tabButtonBeginner;

		/// <summary>
		/// フレンドタグボタン
		/// </summary>
		 [SerializeField]
		private UIButton _tabButtonFriend;

		/// <summary>
		/// スクロールビュー
		/// </summary>
		[SerializeField]
		private UIScrollView _scrollView;

		/// <summary>
		/// ミッションリストのインスペクタリストに複数並べるためのコンテンツオブジェクト
		/// </summary>
		[SerializeField]
		private UIWrapMuchContent _wrapContent;

		/// <summary>
		/// スクロールバーの見た目のサイズを変更
		/// </summary>
		[SerializeField]
		private WrapContentsScrollBarSize _wrapContentScrollBarSize;

		/// <summary>
		/// ミッションの見本オブジェクト
		/// </summary>
		[SerializeField]
		private BeginnerMissionItemPlate _missionObjOriginal;

		/// <summary>
		/// リソースを扱うクラス
		/// </summary>
		[SerializeField]
		private ResourceHandler _resourceHandler = null;

		/// <summary>
		/// フレンドの詳細ダイアログ
		/// </summary>
		[SerializeField]
		private Wizard.UIFriend.FriendDataDialog _dialogFriendData;

		/// <summary>
		/// 初心者ミッションデータ
		/// </summary>
		private BeginnerMissionData _beginnerMissionData;

		/// <summary>
		/// フレンドミッションデータ
		/// </summary>
		private BeginnerMissionData _friendMissionData;

		/// <summary>
		/// 初回起動時
		/// </summary>
		public override void onFirstStart()
		{
			IsShowFooterMenu = true;

			base.onFirstStart();
		}

		/// <summary>
		/// UIが開いた時
		/// </summary>
		protected override void onOpen()
		{
			base.onOpen();

			// 常設のTopBarを出す
			string title = Data.SystemText.Get("Mission_0066");
			// The top bar is parented to this screen and put on the MyPage layer, so cameras that
			// cull by layer treat it like the rest of this view.
			var topBar = UIManager.GetInstance().CreateTopBar(gameObject, title, UIManager.ViewScene.MyPage);
			topBar.gameObject.layer = LayerMask.NameToLayer("MyPage");

			// OnReadyViewScene is reported only after the server data has arrived and the list is
			// built, because Init does its work inside a coroutine callback.
			Init(() =>
			{
				UIManager.GetInstance().OnReadyViewScene();
			});
		}

		/// <summary>
		/// 共通背景を使用するかどうか
		/// </summary>
		public override bool IsUseCommonBackground()
		{
			return true;
		}

		/// <summary>
		/// UIが閉じた時
		/// </summary>
		protected override void onClose()
		{
			// Releases what was loaded through this handler, which Init passes to every plate for
			// its mission window.
			_resourceHandler.UnloadAll();

			base.onClose();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="onFinish">終了時に動作する処理</param>
		private void Init(System.Action onFinish)
		{
			// Everything after the fetch depends on the response. A null beginner field marks the
			// player as not a beginner, which hides the tabs and opens the friend tab.
			StartCoroutine(this.UpdateBeginnerMissionInfo(() =>
			{
				// 初心者かどうか
				bool isBeginner = (_beginnerMissionData != null);

				SetLayoutBeginner(isBeginner);

				CreateMissionObjects();

				// For example, a response with no beginner data gives isBeginner false, so the
				// tabs stay hidden and only the friend list is ever shown.
				MissionType type = isBeginner ? MissionType.BeginnerMission : MissionType.FriendMission;
				SetMissionView(type);

				onFinish.Call();
			}));
		}

		/// <summary>
		/// 初心者ミッション情報更新
		/// </summary>
		/// <param name="onFinish">終了時に動作する処理</param>
		private IEnumerator UpdateBeginnerMissionInfo(System.Action onFinish = null)
		{
			// Polls each frame until the connect callback runs. The flag is set for whatever
			// result code arrives, and the task's fields are read after that.
			bool isSuccess = false;
			var task = new BeginnerMissionInfoTask();
			StartCoroutine(Toolbox.NetworkManager.Connect(task, (NetworkTask.ResultCode e) =>
			{
				isSuccess = true;
			}));
			while (!isSuccess)
			{
				yield return null;
			}

			// Init treats a null beginner field as a non-beginner player, so the order of these
			// reads and Init's check matters.
			_beginnerMissionData = task.BeginnerMissionInfo;
			_friendMissionData = task.FriendMissionInfo;

			// Both times are converted to local time and filled into the Mission_0069 text, begin
			// first and end second.
			string beginTime = ConvertTime.ToLocal(task.BeginTime, ConvertTime.FORMAT.TIME_DATE_LONG);
			string endTime = ConvertTime.ToLocal(task.EndTime, ConvertTime.FORMAT.TIME_DATE_LONG);
			_labelMissionPeriod.text = Data.SystemText.Get("Mission_0069", new string[] {beginTime, endTime});

			onFinish.Call();
		}

		/// <summary>
		/// 初心者ミッションのレイアウト設定
		/// </summary>
		/// <param name="isBeginner">初心者かどうか</param>
		private void SetLayoutBeginner(bool isBeginner)
		{
			// diff is 0 for beginners and 54 otherwise. With the tabs hidden, the header moves up
			// 54 and the background and both scroll-bar parts grow by 54. For a non-beginner:
			// background 400 + 54 = 454, header y 54, bar background 312 + 54 = 366, bar
			// foreground 316 + 54 = 370.
			int diff = isBeginner ? 0 : NOT_BEGINNER_DIFF_SIZE;

			_spriteMissionListBG.height = MAIN_BG_HEIGHT_BEGINNER + diff;
			_objMissionListHead.transform.localPosition = Vector3.up * diff;
			_scrollView.verticalScrollBar.backgroundWidget.height = SCROLL_BAR_BG_HEIGHT_BEGINNER + diff;
			_scrollView.verticalScrollBar.foregroundWidget.height = SCROLL_BAR_FG_HEIGHT_BEGINNER + diff;

			SetTabButton(isBeginner);
		}

		/// <summary>
		/// タグボタンのセットアップ
		/// </summary>
		/// <param name="isBeginner">初心者かどうか</param>
		private void SetTabButton(bool isBeginner)
		{
			// Both tabs share one visibility, so a non-beginner sees neither tab and their click
			// handlers are left as they were.
			_tabButtonBeginner.gameObject.SetActive(isBeginner);
			_tabButtonFriend.gameObject.SetActive(isBeginner);

			if (isBeginner == false)
			{
				return;
			}

			// Clearing before adding keeps each tab at one handler if this layout is applied
			// again.
			_tabButtonBeginner.onClick.Clear();
			_tabButtonBeginner.onClick.Add
			(
				new EventDelegate(() =>
				{
					OnClickTabButton(MissionType.BeginnerMission);
				})
			);

			_tabButtonFriend.onClick.Clear();
			_tabButtonFriend.onClick.Add
			(
				new EventDelegate(() =>
				{
					OnClickTabButton(MissionType.FriendMission);
				})
			);
		}

		/// <summary>
		/// ミッションのオブジェクトを作成
		/// </summary>
		private void CreateMissionObjects()
		{
			// Only four plates are made, whatever the mission count. The wrap content reuses them
			// while scrolling, and OnInitializeItem fills each plate for the row it lands on.
			for (int i = 0; i < 4; i++)
			{
				GameObject plateObject = NGUITools.AddChild(_wrapContent.gameObject, _missionObjOriginal.gameObject);
				plateObject.GetComponent<BeginnerMissionItemPlate>().Init(_resourceHandler, OnClickFriendApply, OnClickFriendApplyCancel);
				plateObject.SetActive(false);
			}
			// The template is hidden after cloning so that only the clones appear in the list.
			_missionObjOriginal.gameObject.SetActive(false);
		}

		/// <summary>
		/// ボタンを押して、タグを切り替える
		/// </summary>
		/// <param name="type">タグタイプ</param>
		private void OnClickTabButton(MissionType type)
		{
			// Clicking the tab already shown does nothing: no sound and no list rebuild.
			if (_currentType == type)
			{
				return;
			}

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);

			SetMissionView(type);
		}

		/// <summary>
		/// タグに応じたミッションビューを作成
		/// </summary>
		/// <param name="type">タグタイプ</param>
		private void SetMissionView(MissionType type)
		{
			// _currentType must be set first, because ChangeMissionList and the later
			// OnInitializeItem calls read it to pick the list.
			_currentType = type;
			bool isBeginner = (type == MissionType.BeginnerMission);

			BeginnerMissionData missionData = isBeginner ? _beginnerMissionData : _friendMissionData;

			// タグボタンを切り替える
			ChangeTabButtonSprite(_tabButtonBeginner, isBeginner);
			ChangeTabButtonSprite(_tabButtonFriend, !isBeginner);

			// 説明文
			_labelMissionDescription.text = missionData.Description;

			// クリアしたミッションの数、ミッション数
			string clearedNum = missionData.ClearedMissionNum.ToString();
			// For example, 3 cleared missions in a list of 8 fill Mission_0070 with "3" and "8".
			string missionNum = missionData.MissionList.Count.ToString();
			_labelClearedNum.text = Data.SystemText.Get("Mission_0070", new string[] {clearedNum, missionNum});

			// ミッションリストを作成
			ChangeMissionList(type);
		}

		/// <summary>
		/// ボタンスプライトを変更
		/// </summary>
		/// <param name="button">変更するボタン</param>
		/// <param name="isPressed">プレスかどうか</param>
		private void ChangeTabButtonSprite(UIButton button, bool isPressed)
		{
			// The selected tab's normal sprite becomes its pressed sprite, and the other tab's
			// becomes its disabled sprite. The UISprite is also set directly so the new sprite
			// shows without waiting for a button state change.
			button.normalSprite = isPressed ? button.pressedSprite : button.disabledSprite;

			button.GetComponent<UISprite>().spriteName = button.normalSprite;
		}

		/// <summary>
		/// タグに応じたミッションのリストを取得
		/// </summary>
		/// <param name="type">タグタイプ</param>
		/// <returns>ミッションのリスト</returns>
		private List<BeginnerMissionData.MissionData> GetMissionList(MissionType type)
		{
			switch (type)
			{
				// Any type other than BeginnerMission reads the friend list.
				case MissionType.BeginnerMission: 	return _beginnerMissionData.MissionList;
				default: 	return _friendMissionData.MissionList;
			}
		}

		/// <summary>
		/// ミッションリストを新しくする
		/// </summary>
		/// <param name="type">タグタイプ</param>
		private void ChangeMissionList(MissionType type)
		{
			List<BeginnerMissionData.MissionData> missionList = GetMissionList(type);
			if (missionList == null)
			{
				return;
			}

			// The range runs from -(count - 1) to 0 because OnInitializeItem negates realIndex.
			// With 5 missions the range is -4..0, and realIndex -4 maps to list index 4.
			_wrapContent.minIndex = -(missionList.Count - 1);
			_wrapContent.maxIndex = 0;

			// The handler reads _currentType itself, so one method serves both tabs.
			_wrapContent.onInitializeItem = new UIWrapContent.OnInitializeItem(OnInitializeItem);

			// Momentum and the spring are stopped before the reset, so leftover motion from the
			// previous tab does not move the new list.
			_scrollView.currentMomentum = Vector3.zero;
			_scrollView.DisableSpring();

			ResetScrollView();
		}

		/// <summary>
		/// ビューの設定を戻す
		/// </summary>
		private void ResetScrollView()
		{
			// The order matters. The position is reset first, then the wrap items are re-sorted
			// and filled for that position, then the custom bar size and the scroll bars are
			// recomputed from the new content.
			_scrollView.ResetPosition();
			_wrapContent.SortBasedOnScrollMovement();
			_wrapContentScrollBarSize.ContentUpdate();
			_scrollView.UpdateScrollbars();
		}

		/// <summary>
		/// ミッションを初期化
		/// </summary>
		/// <param name="obj">設定するオブジェクト</param>
		/// <param name="wrapIndex">Wrap番号</param>
		/// <param name="realIndex">通し番号</param>
		private void OnInitializeItem(GameObject obj, int wrapIndex, int realIndex)
		{
			// Rows outside the list on either side are hidden. For example, with 3 missions,
			// realIndex 1 gives index -1 and realIndex -3 gives index 3; both are out of range.
			int index = -realIndex;

			List<BeginnerMissionData.MissionData> missionList = GetMissionList(_currentType);

			if (index >= missionList.Count || index < 0)
			{
				obj.SetActive(false);
				return;
			}

			obj.SetActive(true);
			obj.GetComponent<BeginnerMissionItemPlate>().SetData(_currentType, missionList[index]);
		}

		/// <summary>
		/// フレンドボタンを押す
		/// </summary>
		private void OnClickFriendApply()
		{
			// Starts the apply flow. The ID dialog's right button passes the parsed viewer ID to
			// SearchButtonClickCallback, which looks the player up before any request is sent.
			var soundManager = GameMgr.GetIns().GetSoundMgr();
			soundManager.PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			string title = Data.SystemText.Get("OtherFriend_0006");
			string btnText = Data.SystemText.Get("OtherFriend_0028");
			DialogInputViewerId.Create(title, btnText, (int viewerId) =>
			{
				StartCoroutine(SearchButtonClickCallback(viewerId));
			});
		}

		/// <summary>
		/// 検索画面のボタンを押したときの動作
		/// </summary>
		/// <param name="viewerId">検索するプレイヤーID</param>
		/// <returns>コルーチン返し</returns>
		private IEnumerator SearchButtonClickCallback(int viewerId)
		{
			// Like UpdateBeginnerMissionInfo, this waits for the connect callback with any result
			// code, then reads the found user from Data.SearchUserInfo.
			bool isSuccess = false;
			var task = new FriendUserSearchTask();
			task.SetParameter(viewerId);
			StartCoroutine(Toolbox.NetworkManager.Connect(task, (NetworkTask.ResultCode e) =>
			{
				isSuccess = true;
			}));
			while (!isSuccess)
			{
				yield return null;
			}

			// The search result becomes the PlayerData shown in the dialog, and its ViewerId is
			// the target of the request the blue button sends.
			var userPlayerData = new Wizard.UIFriend.Friend.PlayerData();
			userPlayerData.Copy(Data.SearchUserInfo.data.user);

			// 今見ているユーザーの情報を渡して開く
			System.Action shouldShowPlayerInfo = () =>
			{
				// フレンド申請を送る
				var sendFriendApplyTask = new BeginnerMissionSendFriendApplyTask();
				sendFriendApplyTask.SetParameter(userPlayerData.ViewerId);
				// The apply request goes out only when the blue button is pressed.
				// FriendApplySuccess then reports the result and refreshes the view.
				StartCoroutine(Toolbox.NetworkManager.Connect(sendFriendApplyTask, FriendApplySuccess));
			};
			CreateDialogPlayerView(userPlayerData, shouldShowPlayerInfo, "OtherFriend_0031", "OtherFriend_0019", "OtherFriend_0032", "Common_0005");
		}

		/// <summary>
		/// フレンド申請に成功
		/// </summary>
		/// <param name="result">成功したかどうか</param>
		private void FriendApplySuccess(NetworkTask.ResultCode result)
		{
			// Runs as the connect callback with whatever result code is passed. It shows the
			// notice and refetches mission info, so the row's friend state and the counts are
			// redrawn on the same tab.
			var dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_012_Title"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetText(Data.SystemText.Get("OtherFriend_0049"), false);

			StartCoroutine(UpdateBeginnerMissionInfo(() =>
			{
				SetMissionView(_currentType);
			}));
		}

		/// <summary>
		/// フレンド申請キャンセルを押す
		/// </summary>
		/// <param name="friendData">フレンドデータ</param>
		private void OnClickFriendApplyCancel(BeginnerMissionData.FriendData friendData)
		{
			var soundManager = GameMgr.GetIns().GetSoundMgr();
			soundManager.PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// ApplyId comes from the mission's friend data. It is set on the player data because
			// the cancel request inside the lambda reads it from there.
			var userPlayerData = new Wizard.UIFriend.Friend.PlayerData();
			userPlayerData.Copy(friendData.UserFriendData);
			userPlayerData.ApplyId = friendData.ApplyId;

			// 今見ているユーザーの情報を渡して開く
			System.Action shouldShowPlayerInfo = () =>
			{
				// The viewer ID is read so the fallback check can look for this user in the
				// refreshed friend list.
				var viewerId = friendData.UserFriendData.viewerId;
				var applyCancelTask = new FriendApplyCancelTask();
				applyCancelTask.SetParameter(userPlayerData.ApplyId);
				// Default error popups are turned off, so the error callback below decides what is
				// shown.
				applyCancelTask.SkipAllCuteResultCodeCheckErrorPopup();
				StartCoroutine(Toolbox.NetworkManager.Connect(applyCancelTask, FriendApplyCancelSuccess, null, (int code) =>
					{
						// For this code the friend list is refetched to tell the cases apart.
						// Every other code shows the generic error dialog.
						if (code == 1559) // 申請情報が存在しない
						{
							StartCoroutine(FriendApplyCancelErrorUnknownApply(viewerId));
						}
						else
						{
							Wizard.ErrorDialog.Dialog.Create(code);
						}
					})
				);
			};
			CreateDialogPlayerView(userPlayerData, shouldShowPlayerInfo, "OtherFriend_0031", "OtherFriend_0016", "Dia_Friend_007_Button", "Common_0005");
		}

		/// <summary>
		/// フレンド申請キャンセルタスクで申請情報が存在しないとき
		/// </summary>
		/// <param name="removeViewerId">申請を取り消したプレイヤーID</param>
		/// <returns>コルーチン返し</returns>
		private IEnumerator FriendApplyCancelErrorUnknownApply(int removeViewerId)
		{
			// Same wait pattern as the other requests: the flag is set whenever the friend-info
			// callback runs, and Data.FriendInfo is read after that.
			bool isSuccess = false;
			var friendTask = new FriendInfoTask();
			friendTask.SetParameter();
			StartCoroutine(Toolbox.NetworkManager.Connect(friendTask, (code) =>
			{
				isSuccess = true;
			}));
			while (!isSuccess)
			{
				yield return null;
			}

			// If the user now appears in the friend list, a different notice is shown and the view
			// is refreshed. Otherwise the request is reported the same way as a successful cancel.
			if (Data.FriendInfo.data.friendList.Any(x => x.viewerId == removeViewerId))
			{
				var dialog = UIManager.GetInstance().CreateDialogClose();
				dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_013_Title"));
				dialog.SetText(Data.SystemText.Get("OtherFriend_0056"), false);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

				StartCoroutine(UpdateBeginnerMissionInfo(() =>
				{
					SetMissionView(_currentType);
				}));
			}
			else
			{
				FriendApplyCancelSuccess(NetworkTask.ResultCode.Success);
			}
		}

		/// <summary>
		/// フレンド申請キャンセルに成功
		/// </summary>
		/// <param name="result">成功したかどうか</param>
		private void FriendApplyCancelSuccess(NetworkTask.ResultCode result)
		{
			// Shows the cancel notice, then refetches mission info and redraws the current tab,
			// the same refresh used after an apply.
			var dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_008_Title"));
			dialog.SetText(Data.SystemText.Get("OtherFriend_0050"), false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

			StartCoroutine(UpdateBeginnerMissionInfo(() =>
			{
				SetMissionView(_currentType);
			}));
		}

		/// <summary>
		/// プレイヤーダイアログを生成する
		/// </summary>
		/// <param name="playerData">プレイヤーデータ</param>
		/// <param name="onPushBlueBtn">ブルーボタンが押されたら呼ばれるメソッド</param>
		/// <param name="titleTextID">タイトルの文字ID</param>
		/// <param name="mainTextID">本文の文字ID</param>
		/// <param name="blueBtnTextID">ブルーボタンの文字ID</param>
		/// <param name="grayBtnTextID">グレーボタンの文字ID</param>
		private void CreateDialogPlayerView(Wizard.UIFriend.Friend.PlayerData playerData, System.Action onPushBlueBtn, string titleTextID, string mainTextID, string blueBtnTextID, string grayBtnTextID)
		{
			// ダイアログ作成
			var dialog = UIManager.GetInstance().CreateDialogClose();

			// タイトル
			dialog.SetTitleLabel(Data.SystemText.Get(titleTextID));

			// ボタン
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
			// The buttons are wired at once, but the player panel is added only after its assets
			// finish loading.
			dialog.SetButtonText(Data.SystemText.Get(blueBtnTextID), Data.SystemText.Get(grayBtnTextID));

			dialog.onPushButton1 = onPushBlueBtn;   // ブルーボタン
			dialog.onPushButton2 = () => { dialog.Close(); };   // グレーボタン

			// 初期化
			LoadAssetPlayerInfo(playerData, (List<string> loadedAssetList) =>
			{
				// インスタンス生成
				var friendDataDialog = Instantiate(_dialogFriendData);
				// The friend panel is instantiated only after loading. It is embedded in the
				// dialog before SetPlayerData fills it with the loaded asset list and the main
				// text ID.
				dialog.SetObj(friendDataDialog.gameObject);

				friendDataDialog.GetComponent<Wizard.UIFriend.FriendDataDialog>().SetPlayerData(loadedAssetList, playerData, mainTextID);

				// 閉じるときにアセットを解放
				dialog.OnClose = () =>
				{
					// アセット解放
					Toolbox.ResourcesManager.RemoveAssetGroup(loadedAssetList);
				};
			});
		}

		/// <summary>
		/// プレイヤーダイアログ生成に必要なアセットをロード
		/// </summary>
		/// <param name="playerData">プレイヤーデータ</param>
		/// <param name="onFinishLoad">ロードが終了したら呼ばれるメソッド</param>
		private void LoadAssetPlayerInfo(Wizard.UIFriend.Friend.PlayerData playerData, System.Action<List<string>> onFinishLoad)
		{
			// ローディング
			var uiManager = UIManager.GetInstance();
			// A centered loading indicator covers the wait. It is closed in the load callback
			// before onFinishLoad runs.
			uiManager.createInSceneCenterLoading();

			// ロードアセット一覧作成
			var loadAssetList = new List<string>();
			// Emblem, degree and rank icons are always loaded. The rank is padded to two digits,
			// so rank 7 becomes "07".
			loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(playerData.EmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S));
			loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(playerData.DegreeId.ToString(), ResourcesManager.AssetLoadPathType.Degree_S));
			loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(playerData.Rank.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S));

			// 国旗が設定されているかどうか
			if (!string.IsNullOrEmpty(playerData.Country))
			{
				// The country icon is added only when a country is set, so the list holds three or
				// four paths.
				loadAssetList.Add(Toolbox.ResourcesManager.GetAssetTypePath(playerData.Country, ResourcesManager.AssetLoadPathType.Country_S));
			}

			// ローディング演出をけす
			StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadAssetList, () =>
			{
				uiManager.closeInSceneCenterLoading();
				// The same path list is passed on so the dialog can release exactly these assets
				// when it closes.
				onFinishLoad.Call<List<string>>(loadAssetList);
			}));
		}
	}
}
