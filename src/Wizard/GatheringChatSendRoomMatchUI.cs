/*
 * Wires a chat button that creates a gathering battle room with the player as owner. A click
 * checks maintenance, then runs a coroutine on the UI manager that shows loading and connects to a
 * new room. On success it stops chat polling, sets the battle type to room battle, hides the
 * footer invite icon and switches to the room view. StartCreateRoom fires the same click handlers
 * from code, which is how the auto-join fallback creates a room.
 */
using UnityEngine;
using Cute;
using vsjson;
using Wizard.RoomMatch;
using Wizard.RoomMatch.Handler;

namespace Wizard
{
	public class GatheringChatSendRoomMatchUI : MonoBehaviour, IChatActionUI
	{
		[SerializeField]
		private UIButton _buttonRoomMatch;
		private ChatConnectController _chatConnectCtr;

		/* ----- IChatActionUI ----- */

		/// <summary>
		/// このUIの初期化
		/// </summary>
		/// <param name="chatSettings">チャット設定</param>
		/// <param name="chatConnectCtr">チャット通信コントローラ</param>
		/// <param name="chatLogUI">チャットUI</param>
		/// <param name="actionAddNewChatLogAfterSendChat">チャット送信成功時に呼び出す処理。新しいチャットログのUIを追加する</param>
		public void Init(IChatSettings chatSettings, ChatConnectController chatConnectCtr, ChatLogUI chatLogUI, System.Action actionAddNewChatLogAfterSendChat)
		{
			_chatConnectCtr = chatConnectCtr;

			_buttonRoomMatch.onClick.Clear();
			_buttonRoomMatch.onClick.Add(new EventDelegate(delegate ()
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

				// Settings are read at click time from the captured chatSettings, which must be a
				// GatheringChatSettings.
				var gatheringInfo = (chatSettings as GatheringChatSettings).GatheringInfo;
				if (GatheringChat.IsMaintenance(Data.MaintenanceCodeList, gatheringInfo.Rule))
				{
					ErrorDialog.Dialog.Create(2030);
					return;
				}

				// The owner connects with an empty room id.
				var param = new RoomConnectController.InitializeParameter(RoomConnectController.PositionMode.OWNER, gatheringInfo.Rule.BattleParameterInstance, "");
				param.IsGathering = true;
				UIManager.GetInstance().StartCoroutine(CreateRoom(param));
			}));
		}

		private System.Collections.IEnumerator CreateRoom(RoomConnectController.InitializeParameter param)
		{
			UIManager.GetInstance().createInSceneCenterLoading();

			// ルームにオーナーとして参加
			var room = new RoomConnectController(param);
			yield return UIManager.GetInstance().StartCoroutine(room.StartConnect());
			// Any other result leaves chat polling running and stays on this view; the loading
			// indicator is closed either way.
			if (room.ConnectRoomResultType == RoomConnectController.ConnectRoomResultTypes.Success)
			{
				// チャットのpollingを停止する
				_chatConnectCtr.StopPolling();

				// バトルタイプを設定
				GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.RoomBattle;

				// フッターの招待中アイコン表示非表示
				UIManager.GetInstance()._Footer.InviteIconDisp(false);

				// 部屋作成成功したら、部屋選択画面に遷移
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Room);
			}
			UIManager.GetInstance().closeInSceneCenterLoading();
		}

		public void StartCreateRoom()
		{
			// UIButton.current is set around Execute so the handlers see this button as the
			// sender, then cleared.
			UIButton.current = _buttonRoomMatch;
			EventDelegate.Execute(_buttonRoomMatch.onClick);
			UIButton.current = null;
		}
	}
}
