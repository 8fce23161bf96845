/*
 * Drives the gathering chat screen. OpenCategory fetches the player's gathering info and creates
 * the chat prefab. When the chat reports its first info, it shows only the action panels that the
 * gathering's state allows. After that, the chat sends each update back through
 * OnAddNewChatMessage, which refreshes the auto-join panel and looks for battle start or end
 * messages. A detected change raises a dialog, and closing it returns the player to the gathering
 * menu on My Page. _chatSettings holds the gathering info that all these steps read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using static Cute.Toolbox;
using static Wizard.Data;
using UnityEngine;

namespace Wizard
{
	using static Cute.Toolbox;
	public class GatheringChat : MonoBehaviour
	{
		[SerializeField]
		private GameObject _rootObj;

		[SerializeField]
		private Chat _chatPrefab;

		/// <summary>
		/// This is assigned only in the network callback of OpenCategory. ReadyCloseCategory and
		/// CloseCategory use it directly, so they need that request to have completed first.
		/// </summary>
		Chat _chat;

		[SerializeField]
		private GatheringChatSettings _chatSettings;

		[SerializeField]
		private GatheringChatDeckList _gatheringDeckListUI;

		[SerializeField]
		private GatheringChatAutoJoinRoomMatch _autoJoinRoomMatchUI;

		[SerializeField]
		private ChatSendDeckUI _sendDeckUI;

		[SerializeField]
		private ChatSendReplayUI _sendReplayUI;

		[SerializeField]
		private GatheringChatSendRoomMatchUI _sendRoomMatchUI;

		[SerializeField]
		private ChatShareDeckUI _shareDeckUI;

		[SerializeField]
		private GatheringChatInterruptOrLeave _interruptOrLeaveUI;

		[SerializeField]
		private NotificatonAnimation _notificationAnimationPrefab;

		[SerializeField]
		private GameObject _notificationParent;

		/// <summary>
		/// Holds the one state-change dialog currently shown, so a later change can close it before
		/// a replacement opens.
		/// </summary>
		DialogBase _confirmStateChangeDialog;

		public void OpenCategory ()
		{
			// Hides every panel before the request, so none stays visible from an earlier state
			// while the server responds.
			ClearActionUI ();

			// All seven panels are passed to Chat.Init. Their visibility is decided separately by
			// ChangeActionUI and UpdateActiveAutoJoinRoomMatchUI.
			List<IChatActionUI> chatActionUIList = new List<IChatActionUI> () {
				_gatheringDeckListUI,
				_autoJoinRoomMatchUI,
				_sendDeckUI,
				_sendReplayUI,
				_sendRoomMatchUI,
				_shareDeckUI,
				_interruptOrLeaveUI,
			};

			GatheringGetSelfInfoTask task = new GatheringGetSelfInfoTask (true);
			// The coroutine runs on the UIManager instance rather than on this component, so it
			// keeps running if this object is deactivated.
			UIManager.GetInstance ().StartCoroutine (NetworkManager.Connect (task, code => {

				_chatSettings.SetGatheringInfo (task.Info, task.EntrySetting);

				// チャット画面を開く
				_chat = NGUITools.AddChild (_rootObj, _chatPrefab.gameObject).GetComponent< Chat> ();

				_chat.OnAddNewChatMessage = OnAddNewChatMessage;
				_chat.OnMissionCleared = ShowMissionClearedNotifications;
				// The chat is parked off-screen at x = 2000 until Init's callback has set up the
				// panels. The callback then moves it to the origin.
				_chat.gameObject.transform.localPosition = new Vector3 (2000, 0, 0);

				_chat.Init (_chatSettings, chatActionUIList, task.ChatStampList, NetworkDefine.MAINTENANCE_TYPE.CHAT_GATHERING, chatInfo => {
						
					ChangeActionUI (_chatSettings.GatheringInfo, chatInfo);
					_chat.gameObject.transform.localPosition = Vector3.zero;

					// Avatarデッキの時はデッキ共有は参照しかできないように
					bool grey = _chatSettings.GatheringInfo.Rule.BattleParameterInstance.DeckFormat == Format.Avatar;
					// Greying comes after ChangeActionUI, so it changes only how the two deck
					// panels look, not whether they are active.
					UIManager.SetObjectToGrey (_shareDeckUI.gameObject, grey);
					UIManager.SetObjectToGrey (_sendDeckUI.gameObject, grey);
				});
			}, null));
		}

		// チャット画面を閉じる準備（即告知）
		public void ReadyCloseCategory ()
		{
			_chat.ReadyClose ();
		}

		// チャット画面を閉じる（即告知予定があれば取り消す）
		public void CloseCategory ()
		{
			_chat.ExecuteClose ();
		}

		private void ChangeActionUI (GatheringInfo gatheringInfo, ChatInfo chatInfo)
		{
			ClearActionUI ();

			// Before battle, only the deck list is shown. During battle, the deck list, room-match
			// sending outside tournaments and the auto-join panel are shown. After battle, the
			// four sharing and leave panels are shown. CanBattleJoin gates only the battle-time
			// panels.
			var enableBattleJoin = gatheringInfo.CanBattleJoin;

			switch (gatheringInfo.State) {
			case GatheringInfo.eState.BEFORE_BATTLE:
				_gatheringDeckListUI.gameObject.SetActive (enableBattleJoin);
				break;
			case GatheringInfo.eState.ACTIVE_BATTLE:
				_gatheringDeckListUI.gameObject.SetActive (enableBattleJoin);

				if (!gatheringInfo.Rule.IsTournament) {
					_sendRoomMatchUI.gameObject.SetActive (enableBattleJoin);
				}

				// The auto-join panel uses its own rules, shared with the new-message path, so it
				// is not set directly here.
				UpdateActiveAutoJoinRoomMatchUI (chatInfo);
				break;
			case GatheringInfo.eState.AFTER_BATTLE:
				_sendDeckUI.gameObject.SetActive (true);
				_sendReplayUI.gameObject.SetActive (true);
				_shareDeckUI.gameObject.SetActive (true);
				_interruptOrLeaveUI.gameObject.SetActive (true);
				break;
			}
		}

		private void ClearActionUI ()
		{
			_gatheringDeckListUI.gameObject.SetActive (false);
			_autoJoinRoomMatchUI.gameObject.SetActive (false);
			_sendRoomMatchUI.gameObject.SetActive (false);
			_sendDeckUI.gameObject.SetActive (false);
			_sendReplayUI.gameObject.SetActive (false);
			_shareDeckUI.gameObject.SetActive (false);
			_interruptOrLeaveUI.gameObject.SetActive (false);
		}

		/// <summary>
		/// The chat calls this for each update. Its message list is scanned for state changes.
		/// </summary>
		private void OnAddNewChatMessage (ChatInfo chatInfo)
		{
			UpdateActiveAutoJoinRoomMatchUI (chatInfo);
			UpdateStateByChatMessage (chatInfo.MessageList);
		}

		private void UpdateActiveAutoJoinRoomMatchUI (ChatInfo chatInfo)
		{
			// 野良戦受付時以外はfalse
			if (_chatSettings.GatheringInfo.State != GatheringInfo.eState.ACTIVE_BATTLE) {
				_autoJoinRoomMatchUI.gameObject.SetActive (false);
				return;
			}

			// ここから状態 == ACTIVE_BATTLE

			// 対戦参加不可の場合はfalse
			if (!_chatSettings.GatheringInfo.CanBattleJoin) {
				_autoJoinRoomMatchUI.gameObject.SetActive (false);
				return;
			}

			// ここから状態 == ACTIVE_BATTLE && GatheringInfo.CanBattleJoin == true

			_autoJoinRoomMatchUI.gameObject.SetActive (true);

			// トナメはここで部屋対戦も出す
			if (_chatSettings.GatheringInfo.Rule.Type == GatheringRule.eType.TOURNAMENT) {
				// For tournaments, the panel also shows the matched room from the latest chat
				// info.
				_autoJoinRoomMatchUI.SetViewTournamentRoomMatch (chatInfo.GatheringMatchedRoom);
			}
		}

		// 状態の変更メッセージが含まれていたら
		// 状態が変わった旨のダイアログを表示して
		// 閉じたらマイページのメニューに戻すようにする
		private void UpdateStateByChatMessage (List<ChatMessageInfo> chatMessageList)
		{
			GatheringInfo.eState before = _chatSettings.GatheringInfo.State;
			GatheringInfo.eState after = before;

			// 既にチャット終了してるなら
			// チャットルーム情報は見れないので
			// 状態がどう変わったかは分からない
			if (before == GatheringInfo.eState.AFTER_BATTLE) {
				return;
			}

			// An end message wins over any start and stops the scan, while a start only moves the
			// state to ACTIVE_BATTLE. Example: from BEFORE_BATTLE, the messages [start, end] give
			// AFTER_BATTLE and [start] alone gives ACTIVE_BATTLE. From ACTIVE_BATTLE, another
			// start gives no change.
			foreach (var data in chatMessageList) {
				if (data.MessageType == ChatMessageInfo.eMessageType.GATHERING_BATTLE_END) {
					after = GatheringInfo.eState.AFTER_BATTLE;
					break;
				}
				if (data.MessageType == ChatMessageInfo.eMessageType.GATHERING_BATTLE_START) {
					after = GatheringInfo.eState.ACTIVE_BATTLE;
				}
			}

			// 変わってたら告知
			if (after != before) {
				// This only raises the dialog. The stored GatheringInfo state is not written by
				// this method.
				CreateConfirmStateChangeDialog (after);
			}
		}

		// タグ切り替えメニュー
		private void ChangeViewSceneGoToGatheringActionMenu ()
		{
			UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam ();
			param.MyPageMenuIndex = 3; // Chat メニュー番号
			param.OnFinishChangeView = () => {
				MyPageMenu.Instance.GoToGatheringActionMenu ();
			};
			UIManager.GetInstance ().ChangeViewScene (UIManager.ViewScene.MyPage, param);
		}

		private void CreateConfirmStateChangeDialog (GatheringInfo.eState state)
		{
			// ここではスタート時に出さない
			if (state == GatheringInfo.eState.BEFORE_BATTLE) {
				return;
			}

			// 以前作られていたものは閉じる
			if (_confirmStateChangeDialog != null) {
				// The old dialog's close handler is removed first, so closing it does not run the
				// scene change and dialog clear meant for the new dialog.
				_confirmStateChangeDialog.OnCloseStart = null;
				_confirmStateChangeDialog.Close ();
			}

			_confirmStateChangeDialog = UIManager.GetInstance ().CreateDialogClose ();

			string message = string.Empty;
			// Only ACTIVE_BATTLE and AFTER_BATTLE reach this switch, because BEFORE_BATTLE returns
			// above.
			switch (state) {
			case GatheringInfo.eState.ACTIVE_BATTLE:
				message = SystemText.Get ("Gathering_Chat_0009");
				break;
			case GatheringInfo.eState.AFTER_BATTLE:
				message = SystemText.Get ("Gathering_Chat_0010");
				break;
			}

			_confirmStateChangeDialog.SetText (message);
			_confirmStateChangeDialog.SetButtonLayout (DialogBase.ButtonLayout.OkBtn);
			// Closing the dialog leaves the chat: it plays the cancel sound, switches to the
			// gathering menu on My Page and clears all dialogs.
			_confirmStateChangeDialog.OnCloseStart = () => {
				GameMgr.GetIns ().GetSoundMgr ().PlaySe (Se.TYPE.SYS_BTN_CANCEL_TRANS);
				ChangeViewSceneGoToGatheringActionMenu ();
				UIManager.GetInstance ().dialogAllClear ();
			};
			// Depth 4000 draws the dialog above panels with a lower depth.
			_confirmStateChangeDialog.SetPanelDepth (4000);
		}

		/// <summary>
		/// サーバメンテナンスが出ているかの判定
		/// </summary>
		/// <returns><c>true</c>メンテナンス出てる, <c>false</c>出てない</returns>
		/// <param name="rule">ルール情報</param>
		public static bool IsMaintenance (List<NetworkDefine.MAINTENANCE_TYPE> maintenanceCodeList, GatheringRule rule)
		{
			// 部屋機能と部屋対戦のメンテはチャット停止
			if (maintenanceCodeList.Contains (NetworkDefine.MAINTENANCE_TYPE.ROOM_ALL_MAINTENANCE) || maintenanceCodeList.Contains (NetworkDefine.MAINTENANCE_TYPE.ROOM_BATTLE_MAINTENANCE)) {
				return true;
			}

			// After the room-wide codes, the deck format and the battle rule are each checked
			// against their own code, and any match returns true. A format or rule not listed here
			// adds no check. Example: a Bo3 Unlimited gathering is in maintenance if the list
			// holds ROOM_UNLIMITED or ROOM_RULE_BO3.
			switch (rule.BattleParameterInstance.DeckFormat) {
			case Format.Rotation:
				if (maintenanceCodeList.Contains (NetworkDefine.MAINTENANCE_TYPE.ROOM_ROTATION)) {
					return true;
				}
				break;

			case Format.Unlimited:
				if (maintenanceCodeList.Contains (NetworkDefine.MAINTENANCE_TYPE.ROOM_UNLIMITED)) {
					return true;
				}
				break;

			case Format.PreRotation:
				if (maintenanceCodeList.Contains (NetworkDefine.MAINTENANCE_TYPE.ROOM_PRE_ROTATION)) {
					return true;
				}
				break;
			}
			switch (rule.BattleParameterInstance.Rule) {
			case RoomMatch.RoomConnectController.BattleRule.Bo1:
				if (maintenanceCodeList.Contains (NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO1)) {
					return true;
				}
				break;
			case RoomMatch.RoomConnectController.BattleRule.Bo3:
				if (maintenanceCodeList.Contains (NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO3)) {
					return true;
				}
				break;
			case RoomMatch.RoomConnectController.BattleRule.Bo5:
				if (maintenanceCodeList.Contains (NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO5)) {
					return true;
				}
				break;
			case RoomMatch.RoomConnectController.BattleRule.Bo3Ban:
				if (maintenanceCodeList.Contains (NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO3_BAN1)) {
					return true;
				}
				break;
			case RoomMatch.RoomConnectController.BattleRule.Bo5Ban:
				if (maintenanceCodeList.Contains (NetworkDefine.MAINTENANCE_TYPE.ROOM_RULE_BO5_BAN1)) {
					return true;
				}
				break;
			}
			return false;
		}

		public static void ResetLatestReadChatMessageId ()
		{
			PlayerPrefsWrapper.SetValue (PlayerPrefsWrapper.READ_LATEST_GATHERING_CHAT_MESSAGE_ID, -1);
		}

		private void ShowMissionClearedNotifications (List<string> messages)
		{
			List<NotificatonAnimation.Param> notificationParams = new List<NotificatonAnimation.Param> ();
			// Each cleared-mission message becomes one entry, and all entries go to a single
			// animation instance.
			for (int i = 0; i < messages.Count; i++) {
				notificationParams.Add (new NotificatonAnimation.Param (NotificatonAnimation.Param.Type.MissionCleared, messages [i]));
			}
			NotificatonAnimation notification = NGUITools.AddChild (_notificationParent, _notificationAnimationPrefab.gameObject).GetComponent< NotificatonAnimation> ();
			// The coroutine is started on this component, so the animation stops if this object is
			// destroyed or deactivated.
			StartCoroutine (notification.Exec (notificationParams));
		}
	}
}
