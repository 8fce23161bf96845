/*
 * Runs the two-pick deck-building screen inside a room: it moves from the room panel into class
 * selection, then card selection, and back again. MoveFromRoomToClassSelect fades the room panel
 * out and starts InitCoroutine. For the local player outside a reconnect, that coroutine first
 * sends a deck reset and then a begin-deck-create request, waiting on each one's success callback
 * before CreateGameObject builds the class and card select objects. The class select reports its
 * choice through ClassDecide, which records class and skin and switches to card selection in
 * CardSelectInit. BackRoomScene is reached on completion or when either player leaves. It destroys
 * those objects, restores the room ID block's room layout and fades the room panel back in.
 * DeckCreateFlag and _initCoroutine mark a deck creation in progress, so the exit handlers know
 * whether to stop it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using RoomCardList = UICardList;

namespace Wizard.RoomMatch {
	public class RoomTwoPickDeckSelect : MonoBehaviour {
		public enum ePlayer {
			Mine,
			Enemy,
		}

		/// <summary>
		/// Set true when a move into deck creation begins and false in BackRoomScene; the exit
		/// handlers only tear the screen down while it is true.
		/// </summary>
		[HideInInspector]
		public bool DeckCreateFlag;
		
		[SerializeField] protected RoomTwoPickUICommon _roomUIClass = null; //Room画面から渡されるクラス

		[SerializeField] protected GameObject _classSelectPrefab = null; //Class選択設置用Prefab
		[SerializeField] protected GameObject _cardSelectPrefab = null; //Card選択配置用Prefab

		[SerializeField] protected GameObject _RootObject; //Prefab全てが入ってるRootObject。自分の消し方が分からなかったので、親に消しても貰う

		//双方の準備確認状態表示オブジェクトの初期位置
		[SerializeField] protected GameObject _mineAliveCheck;
		[SerializeField] protected GameObject _enemyAliveCheck;

		//Prefab生成用変数
		protected RoomClassSelect _classSelectClass;
		/// <summary>
		/// Components added at runtime to the prefab instances in CreateGameObject; teardown code
		/// checks them against null before use.
		/// </summary>
		protected RoomCardSelect _cardSelectClass;

		//Room、DeckSelect間のUI遷移に使用する閾値
		protected const float IN_FADE_TIME = 0.50f;

		/// <summary>
		/// Local position of the room ID block while it is parented under _topAnchorObject during
		/// deck creation; BackRoomScene puts back the room's own default position.
		/// </summary>
		protected static readonly Vector3 ROOM_ID_POSITION = new Vector3(447, -256.0f, 0);

		[SerializeField] protected GameObject _topAnchorObject;

		/// <summary>
		/// Y positions for the alive-check indicators: a lone visible indicator sits at DEFAULT_Y,
		/// and SetAliveCheck lifts one to UP_Y when both are shown.
		/// </summary>
		protected const float ALIVE_CHECK_OBJECT_DEFAULT_Y = -280;
		protected const float ALIVE_CHECK_OBJECT_UP_Y = -213;

		/// <summary>
		/// Compact room ID frame and label layout applied in CreateGameObject; BackRoomScene
		/// restores the defaults held by the room UI.
		/// </summary>
		protected static readonly Vector3 ROOM_ID_FRAME_POSITION = new Vector3(0.0f, 205.2f, 0);
		protected const int ROOM_ID_FRAME_HEIGHT = 94;
		protected static readonly Vector3 ROOM_ID_LABEL_POSITION = new Vector3(0.0f, -21.1f, 0);
		protected static readonly Vector3 ROOM_ID_TITLE_LABEL_POSITION = new Vector3(0.0f, 12.2f, 0);

		/// <summary>
		/// True when the own controller is not a PlayerControllerForOwn; this disables the select
		/// buttons and changes how ClassDecide picks the skin.
		/// </summary>
		protected bool _isWatch;

		
		/// <summary>
		/// Handle of the running InitCoroutine so StopInit can cancel it; cleared by StopInit and
		/// BackRoomScene.
		/// </summary>
		private Coroutine _initCoroutine;

		/// <summary>
		/// Reset to 0 by InitCoroutine and set by ClassDecide.
		/// </summary>
		[field: HideInInspector]
		public int SelectClassId {
			get;
			set;
		}

		[field: HideInInspector]
		public int SelectSkinId {
			get;
			set;
		}

		/// <summary>
		/// True from CreateGameObject until DestroyTwoPickObject.
		/// </summary>
		public bool IsCreateObject {
			get;
			private set;
		}
		
		/// <summary>
		/// A non-null recoveryRoom means a reconnect; the server requests are skipped and the
		/// recovered candidates are shown instead.
		/// </summary>
		private IEnumerator InitCoroutine(OpenRoomBattleGetRecoveryParamTask recoveryRoom = null)
		{
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
			RoomBase.StartDialogLoading();
			UIManager.GetInstance().ShowFooterMenu(false);

			// One flag is shared by both requests; only the success callbacks set it.
			var taskSuccesFlag = false;

			// Null for a spectator, whose own controller is another type, so spectators go
			// straight to building the screen.
			var PlayerOwn = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
			if (PlayerOwn != null && recoveryRoom == null)
			{
				// Shared failure callback for both requests; it ends the dialog loading indicator.
				Action onFailed = () =>
				{
					RoomBase.FinishDiloagLoading();
				};
				
				PlayerOwn.SendDeckReset(() =>
				{
					taskSuccesFlag = true;
				}, onFailed);

				// Replaces the two-pick draft data with a new instance before the draft begins.
				Data.RoomTwoPickInfo = new RoomTwoPickInfo();

				while (taskSuccesFlag == false)
				{
					yield return null;
				}

				// Cleared again so the second wait does not pass on the first request's result.
				taskSuccesFlag = false;
				
				PlayerOwn.Send2PickBeginDeckCreateAPIAfterEmit(() =>
				{
					taskSuccesFlag = true;
				}, onFailed);

				while (taskSuccesFlag == false)
				{
					yield return null;
				}
			}
			
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true);

			// Both stay 0 until ClassDecide runs.
			SelectClassId = SelectSkinId = 0;
			
			if (RoomBase.IsConnectControllerActive())
			{
				RoomBase.ConnectController.OwnCtrl.SelectDeckOpen();
			}

			CreateGameObject(recoveryRoom);
			
			RoomBase.FinishDiloagLoading();
			
			// Waits for the room panel fade-out started in MoveFromRoomToClassSelect before hiding
			// that panel.
			yield return new WaitForSeconds(IN_FADE_TIME);
			_roomUIClass.RoomBasePanel.gameObject.SetActive(false);
			UIManager.GetInstance().closeInSceneCenterLoading(true, false);
		}

		/// <summary>
		/// Destroys any earlier class and card select first, so repeated calls do not stack
		/// objects. It also moves the room ID block to the top anchor in its compact layout and
		/// hides the copy button.
		/// </summary>
		private void CreateGameObject(OpenRoomBattleGetRecoveryParamTask recoveryRoom = null)
		{
			DestroyTwoPickObject();
			IsCreateObject = true;
			if (RoomBase.ConnectController.OwnCtrl is PlayerControllerForOwn == false)
			{
				_isWatch = true;
			}
			else
			{
				_isWatch = false;
			}
			_roomUIClass.RoomIDBaseObject.transform.SetParent(_topAnchorObject.transform);
			_roomUIClass.RoomIDBaseObject.transform.localPosition = ROOM_ID_POSITION;
			
			//Anchorをリセットするために一度Activeを切る（Transformの反映は必ずStartの直前（Activeにした瞬間）に反映されるので）
			_roomUIClass.RoomIDBaseObject.SetActive(false);
			_roomUIClass.RoomIDBaseObject.SetActive(true);
			//座標、サイズの調整が終わってから再表示
			_roomUIClass._roomIdFrame.transform.localPosition = ROOM_ID_FRAME_POSITION;
			_roomUIClass._roomIdFrame.height = ROOM_ID_FRAME_HEIGHT;
			_roomUIClass.m_labelRoomID.transform.localPosition = ROOM_ID_LABEL_POSITION;
			_roomUIClass._roomIdTitleLabel.transform.localPosition = ROOM_ID_TITLE_LABEL_POSITION;
			_roomUIClass.RoomIdCopyButtonVisible = false;

			//デッキセレクトオブジェクトを生成
			var classObject = Instantiate(_classSelectPrefab);
			// The select scripts are added to the fresh prefab instances rather than coming with
			// the prefabs.
			_classSelectClass = classObject.AddComponent<RoomClassSelect>();
			RoomClassSelect scriptClassSelect = _classSelectClass;
			scriptClassSelect.transform.parent = transform;
			scriptClassSelect.transform.localPosition = Vector3.zero;
			scriptClassSelect.transform.localScale = Vector3.one;
			scriptClassSelect.ParentObject = _roomUIClass.gameObject;
			scriptClassSelect.LoadAssetList = _roomUIClass.RoomResourcePathList;
			// Routes the chosen class and chaos id into ClassDecide, which leads on to card
			// selection.
			scriptClassSelect.DecideAction = new TwoPickClassSelectBase.ClassDecideAction(ClassDecide);
			scriptClassSelect.isWatch = _isWatch;
			scriptClassSelect.UIBase = _roomUIClass.UIBase;
			scriptClassSelect.Init(_roomUIClass.TopBar);
			RoomCardList UiCardList = _roomUIClass.UICardListInstance;
			// Clears cards left in the shared card list from an earlier draft.
			UiCardList.RemoveData();
			
			// In chaos format the candidates are chaos characters, with the room rule's chaos
			// count; otherwise they are class ids.
			if (Data.RoomTwoPickInfo.candidateClassIds != null)
			{
				if (RoomBase.ConnectController.IsChaosFormat)
				{
					scriptClassSelect.SetChaosChara(Data.RoomTwoPickInfo.CandidateChaos.CharaData, Data.MyPageNotifications.data.RoomRule.RoomChaosNum);
				}
				else
				{
					scriptClassSelect.setClass(Data.RoomTwoPickInfo.candidateClassIds);
				}
			}

			if (recoveryRoom != null)
			{
				// 再接続時、Class選択キャンセルよりデッキ作成情報が同期された場合は、同期情報に基づいて表示
				if (recoveryRoom.CandidateClass != null)
				{
					// The three recovered candidate classes, in the order the recovery data lists
					// them.
					var classIds = new [] {recoveryRoom.CandidateClass.classId1, recoveryRoom.CandidateClass.classId2, recoveryRoom.CandidateClass.classId3};
					scriptClassSelect.setClass(classIds);
				}
				else if (recoveryRoom.CandidateChaos != null)
				{
					scriptClassSelect.SetChaosChara(recoveryRoom.CandidateChaos.CharaData, Data.MyPageNotifications.data.RoomRule.RoomChaosNum);
				}
			}

			// Caps the shared card list at TWO_PICK_MAX cards.
			UiCardList.SetMaxCardNum(FormatBehaviorManager.TWO_PICK_MAX);
			////カードセレクトオブジェクトを生成
			GameObject cardObject = Instantiate(_cardSelectPrefab);
			_cardSelectClass = cardObject.AddComponent<RoomCardSelect>();
			RoomCardSelect scriptCardSelect = _cardSelectClass;

			scriptCardSelect.transform.parent = transform;
			scriptCardSelect.transform.localPosition = Vector3.zero;
			scriptCardSelect.transform.localScale = Vector3.one;
			scriptCardSelect.UiCardList = UiCardList;
			scriptCardSelect.UiCardDetail = _roomUIClass.CardDetail;
			// Kept inactive until CardSelectInit switches from class to card selection.
			scriptCardSelect.gameObject.SetActive(false);
			scriptCardSelect.RoomTwoPickUIClass = this;

			// Spectators see neither the card list nor the card detail, and both selects lose
			// their buttons and titles.
			if (_isWatch)
			{
				UiCardList.SetActive(false);
				_roomUIClass.CardDetail.gameObject.SetActive(false);
				_classSelectClass.IsButtonEnable = false;
				_classSelectClass.TitleObjectEnable(false);
				_cardSelectClass.isWatch = true;
				_cardSelectClass.IsButtonEnable = false;
				_cardSelectClass.IsTitleEnable = false;
			}
			TweenAlpha.Begin(_RootObject, IN_FADE_TIME, 1.0f);
			
			// Closes the stage select dialog if it is open, so it does not stay over the deck
			// screen.
			if(_roomUIClass.CommonEventHandler.StageSelectDialog != null)
			{
				_roomUIClass.CommonEventHandler.StageSelectDialog.Close();
			}
		}

		[SerializeField]
		protected void OnClickTwoPickDeckButton() {
			GameMgr.GetIns().GetSoundMgr().PlaySe(global::Se.TYPE.SYS_BTN_DECIDE);
			MoveFromRoomToClassSelect();
		}

		/// <summary>
		/// Keeps the coroutine handle so an exit during loading can stop it through StopInit.
		/// </summary>
		public void MoveFromRoomToClassSelect(OpenRoomBattleGetRecoveryParamTask recoveryRoom = null) {
			TweenAlpha.Begin(_roomUIClass.RoomBasePanel.gameObject, IN_FADE_TIME, 0.0f);
			DeckCreateFlag = true;
			_initCoroutine = StartCoroutine(InitCoroutine(recoveryRoom));
		}

		/// <summary>
		/// Skips class selection and the server requests. It builds the objects at once and calls
		/// ClassDecide with the given class and the current chaos selection, so card selection
		/// shows straight away.
		/// </summary>
		public void MoveFromRoomToCardSelect(int inClassId) {
			UIManager.GetInstance().ShowFooterMenu(false);

			TweenAlpha.Begin(_roomUIClass.RoomBasePanel.gameObject, IN_FADE_TIME, 0.0f);
			DeckCreateFlag = true;
			CreateGameObject();
			ClassDecide(inClassId, Data.RoomTwoPickInfo.CandidateChaos.SelectedChaosId);
		}

		public void MoveFromClassToCardSelect() {
			_classSelectClass.GotoCardSelect();
		}

		/// <summary>
		/// These forwarders need CreateGameObject to have created the selects first.
		/// </summary>
		public void NextCardSelect(TwoPickCardSelectBase.PICK_SIDE inPickSide) {
			_cardSelectClass.NextCardSelect(inPickSide);
		}

		public bool IsFirstCardDisp() {
			return _cardSelectClass.IsFirstCardDisp;
		}

		/// <summary>
		/// Hands the room's current deck data back through SetDeckData and notifies the room before
		/// returning to it.
		/// </summary>
		public void DeckSelectComplete() {
			_roomUIClass.SetDeckData(_roomUIClass.GetDeckData());
			_roomUIClass.On2PickDeckSelectComplete();
			BackRoomScene();
		}

		/// <summary>
		/// Acts only in two-pick mode. A deck creation in progress is aborted with a notice dialog,
		/// and the card detail and deck view are closed in either case.
		/// </summary>
		public void OnEnemyExitRoom() {
			if (!RoomBase.IsConnectControllerActive())
			{
				return;
			}
			
			if (RoomBase.ConnectController.IsTwoPick) {
				//相手がルームから抜けたらデッキ作成中止
				if (DeckCreateFlag) {
					StopInit();
					_roomUIClass.CloseAllDialog();
					_roomUIClass.CreateDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0048"), null);
					BackRoomScene();
				}

				_roomUIClass.CardDetail.Hide();
				_roomUIClass.DeckViewClose();
			}
		}

		/// <summary>
		/// Like the opponent case, but with no dialog. It also hides the card list and detail
		/// through the card select when that exists.
		/// </summary>
		public void OnMyExitRoom() {
			//自分がルームから抜けたらデッキ作成中止
			if (DeckCreateFlag) {
				StopInit();

				if (_cardSelectClass != null) //自分のデッキ作成が終わった瞬間にルーム退室した場合、cardSelectClassが生成されていないことがあるため
				{
					_cardSelectClass.UiCardList.SetActive(false);
					if (_cardSelectClass.UiCardDetail != null)
					{
						_cardSelectClass.UiCardDetail.gameObject.SetActive(false);
					}
				}
				BackRoomScene();
			}
		}
		
		/// <summary>
		/// Reverses CreateGameObject's layout using the defaults stored on the room UI. The copy
		/// button comes back only when the room is not gathering. The exit handlers call StopInit
		/// before this, because this method only drops the handle.
		/// </summary>
		private void BackRoomScene() {
			DestroyTwoPickObject();
			_roomUIClass.RoomIDBaseObject.transform.SetParent(_roomUIClass.transform);
			_roomUIClass.RoomIDBaseObject.transform.localPosition = _roomUIClass.RoomIDBaseObjectDefaultPosition;
			_roomUIClass._roomIdFrame.transform.localPosition = _roomUIClass.RoomIdFrameDefaultPosition;
			_roomUIClass._roomIdFrame.height = _roomUIClass.RoomIdFrameDefaultHeight;
			_roomUIClass._roomIdTitleLabel.transform.localPosition = _roomUIClass.RoomIdTitleLabelDefaultPosition;
			_roomUIClass.m_labelRoomID.transform.localPosition = _roomUIClass.RoomIdLabelDefaultPosition;
			if (!_roomUIClass.IsGathering)
			{
				_roomUIClass.RoomIdCopyButtonVisible = true;
			}
			
			//Anchorをリセットするために一度Activeを切る（Transformの反映は必ずStartの直前（Activeにした瞬間）に反映されるので）
			_roomUIClass.RoomIDBaseObject.SetActive(false);
			_roomUIClass.RoomIDBaseObject.SetActive(true);
			
			_roomUIClass.RoomBasePanel.gameObject.SetActive(true);
			TweenAlpha.Begin(_roomUIClass.RoomBasePanel.gameObject, IN_FADE_TIME, 1.0f);

			TweenAlpha.Begin(_RootObject, IN_FADE_TIME, 0.0f);
			UIManager.GetInstance().ShowFooterMenu(true);

			DeckCreateFlag = false;
			_initCoroutine = null;
		}

		/*
		クラス、カード選択オブジェクトを削除
		*/
		private void DestroyTwoPickObject() {
			// Hides the card list and detail only when a class select exists. The card select is
			// torn down through its own StartDestory instead of Destroy.
			IsCreateObject = false;

			if (_classSelectClass != null) {
				_roomUIClass.UICardListInstance.SetActive(false);
				if (_roomUIClass.CardDetail != null)
				{
					_roomUIClass.CardDetail.Hide();
				}

				Destroy(_classSelectClass.gameObject);
			}

			if (_cardSelectClass != null) {
				_cardSelectClass.StartDestory();
			}
		}

		/// <summary>
		/// Spectators take the skin of the selected character in Data.TwoPickInfo. A nonzero
		/// chaosId compares the skin for the chosen chaos class with the selected character's skin
		/// and uses the chaos class skin when they differ. Otherwise the skin comes from the class
		/// id, so chaosId 0 in normal format uses the skin for SelectClassId.
		/// </summary>
		protected void ClassDecide(int classId, int chaosId) {
			SelectClassId = classId;

			if (_isWatch)
			{
				var charaId = Data.TwoPickInfo.classInfo.selectedCharacterId;
				SelectSkinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(charaId).skin_id;
			}
			else if (chaosId != 0)
			{
				var chaosCandidate = Data.RoomTwoPickInfo.CandidateChaos;
				var candidateSkinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(chaosCandidate.SelectedChaosId, true).skin_id;
				var currentSkinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(chaosCandidate.SelectedCharaId).skin_id;
				if (candidateSkinId != currentSkinId) {
					// カオスガチャの候補時とガチャ後の種族が変わっている場合、候補時の種族に対応する種族スキンを設定
					SelectSkinId = candidateSkinId;
				} else {
					SelectSkinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(chaosCandidate.SelectedCharaId).skin_id;
				}
			}
			else
			{
				SelectSkinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(SelectClassId, true).skin_id;
			}

			CardSelectInit();
		}

		/// <summary>
		/// Swaps the class select for the card select and initialises it. In chaos format with a
		/// chosen chaos id, the deck type name from ChaosUtil goes to both the card select and the
		/// card list.
		/// </summary>
		public void CardSelectInit() {
			_classSelectClass.gameObject.SetActive(false);
			_cardSelectClass.gameObject.SetActive(true);
			_cardSelectClass.Init();

			if (RoomBase.ConnectController.IsChaosFormat)
			{
				var chaosId = Data.RoomTwoPickInfo.CandidateChaos.SelectedChaosId;
				if (chaosId != 0)
				{
					var deckTypeName = ChaosUtil.GetDeckName(chaosId, Data.MyPageNotifications.data.RoomRule.RoomChaosNum);
					
					_cardSelectClass.SetDeckTypeName(deckTypeName);
					_roomUIClass.UICardListInstance.SetChaosDeckName(deckTypeName);
				}
			}
		}

		/// <summary>
		/// Does nothing unless both indicators are assigned. An indicator whose counterpart is
		/// hidden goes to DEFAULT_Y. With both visible, the one updated goes to UP_Y. For example,
		/// hiding Mine while Enemy shows moves Enemy down to DEFAULT_Y.
		/// </summary>
		public void SetAliveCheck(ePlayer inPlayer, bool inDisp) {
			if (_mineAliveCheck == null || _enemyAliveCheck == null) {
				return;
			}

			if (inPlayer == ePlayer.Mine) {
				_mineAliveCheck.SetActive(inDisp);
				if (!_enemyAliveCheck.activeSelf)
				{
					_mineAliveCheck.transform.localPosition = new Vector3(0, ALIVE_CHECK_OBJECT_DEFAULT_Y, 0);
					return;
				}

				if (!inDisp)
				{
					_enemyAliveCheck.transform.localPosition = new Vector3(0, ALIVE_CHECK_OBJECT_DEFAULT_Y, 0);
				}
				_mineAliveCheck.transform.localPosition = new Vector3(0, ALIVE_CHECK_OBJECT_UP_Y, 0);
			}
			else
			{
				_enemyAliveCheck.SetActive(inDisp);
				if (!_mineAliveCheck.activeSelf)
				{
					_enemyAliveCheck.transform.localPosition = new Vector3(0, ALIVE_CHECK_OBJECT_DEFAULT_Y, 0);
					return;
				}
				
				if (!inDisp)
				{
					_mineAliveCheck.transform.localPosition = new Vector3(0, ALIVE_CHECK_OBJECT_DEFAULT_Y, 0);
				}
				_enemyAliveCheck.transform.localPosition = new Vector3(0, ALIVE_CHECK_OBJECT_UP_Y, 0);
				
			}
		}

		/// <summary>
		/// Only acts while InitCoroutine's handle is set, and closes the center loading that the
		/// stopped coroutine would have closed.
		/// </summary>
		private void StopInit()
		{
			if (_initCoroutine != null)
			{
				StopCoroutine(_initCoroutine);
				_initCoroutine = null;
				UIManager.GetInstance().closeInSceneCenterLoading(true, false);
			}
		}

		/// <summary>
		/// Hiding the watch deck button also hides the card list and card detail.
		/// </summary>
		public void Set2PickWatchDeckButton(bool inDisp)
		{
			_roomUIClass.Set2PickWatchDeckButton(inDisp);
			if (!inDisp)
			{
				_roomUIClass.UICardListInstance.SetActive(false);
				_roomUIClass.CardDetail.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The loading coroutine is started on this component, not on the card select.
		/// </summary>
		public void CardLoad(List<int> inCardList, bool isUiCardSet = true)
		{
			StartCoroutine(_cardSelectClass.CardLoad(inCardList, isUiCardSet));
		}

		//生存ポイントに関するダイアログ表示を観戦ユーザーが決定した時
		public void OnFinishDeckCreateForWatch()
		{
			//観戦側でダイアログ決定が終わってから観戦を開始する
			_cardSelectClass.FinishDeckCreateForWatch = true;
		}
	}
}
