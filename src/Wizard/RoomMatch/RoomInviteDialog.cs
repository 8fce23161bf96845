/*
 * Shows invitable players in a recycled scrolling list and sends a room invite to the one the user
 * picks. Init binds the wrap content and scrollbar and decides whether scrolling is needed.
 * _OnInitializeItem fills each row as it is recycled and wires its button to InviteFriendDialog
 * with that row's index. The index is stored in _choicePlayerIndex, which InviteConnect and
 * InviteSuccessDialog read later. Every dialog opened is added to the RoomInviteFriend's
 * DialogList, and the list's count sets how deep the next dialog is drawn.
 */
using System.Collections.Generic;
using Cute;
using static Wizard.UIFriend.Friend;
using UnityEngine;
using Wizard.UIFriend;


namespace Wizard.RoomMatch
{
	public class RoomInviteDialog : MonoBehaviour
	{
		[SerializeField] protected UIWrapContent WrapContents;
		[SerializeField] protected WrapContentsScrollBarSize WrapScrollbarSize;
		[SerializeField] protected GameObject ScrollViewObject;
		[SerializeField] protected GameObject ScrollBarObject;
		[SerializeField] protected GameObject ScrollAreaObject;
		[SerializeField] protected GameObject _inviteCheckDialogPrefab;

		protected List<PlayerData> _playerList;
		protected List<string> _loadedList;
		protected RoomInviteFriend _roomInviteClass;
		protected RoomBase _roomUI;
		/// <summary>
		/// Set when a row's dialog opens and read by the invite request and its success callback.
		/// </summary>
		protected int _choicePlayerIndex = 0;
		/// <summary>
		/// Once DisableTouch runs, row presses are ignored; this class never sets it back to true.
		/// </summary>
		private bool _enableTouch = true;

		private DialogBase _dialog;

		/// <summary>
		/// Room rule value sent with the invite: 2 for two-pick room battles, 1 otherwise.
		/// </summary>
		public const int SERVER_ROOM_RULE_NORMAL = 1;
		public const int SERVER_ROOM_RULE_TWOPICK = 2;

		public void Init(List<PlayerData> inPlayerList, List<string> inLoadedList, RoomBase inRoomUIClass, RoomInviteFriend inRoomInviteClass, DialogBase dialog)
		{
			_playerList = inPlayerList;
			_loadedList = inLoadedList;
			_roomUI = inRoomUIClass;
			_roomInviteClass = inRoomInviteClass;
			this._dialog = dialog;

			//関数作成
			WrapContents.onInitializeItem = _OnInitializeItem;

			// Rows use zero or negative real indices; with minIndex -(Count-1), three players give
			// real indices 0, -1 and -2.
			WrapContents.maxIndex = 0;

			//スクロールバーとの紐づけ
			ScrollBarObject.GetComponent<UIScrollBarWrapContent>().m_WrapContents = WrapContents;

			//設定関係
			WrapContents.minIndex = -(_playerList.Count - 1);
			WrapScrollbarSize.ContentUpdate();
			WrapContents.SortBasedOnScrollMovement();

			//要素数スクロールバーの有無判定
			UIPanel e =ScrollViewObject.GetComponent<UIPanel>();
			int i = _playerList.Count;
			// With enough room for every row, the scrollbar and its area are hidden and the view
			// is reset; for example, four 100-unit rows in a 500-high panel need no scrollbar.
			if (e.height > i * WrapContents.itemSize)
			{
				ScrollBarObject.SetActive(false);
				ScrollAreaObject.SetActive(false);
				ScrollViewObject.GetComponent<UIScrollView>().ResetPosition();
			}
			else
			{
				ScrollBarObject.SetActive(true);
				ScrollAreaObject.SetActive(true);
			}

			//スクロールバーを最上部に
			ScrollBarObject.GetComponent<UIScrollBar>().value = 0;
		}

		protected void _OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
		{
			// Negated once here, so i is the player list index from this point on.
			int i = realIndex * -1;//ここだけで-扱う

			//名前変更
			go.name = i.ToString();

			//子コンポーネント取得
			Transform[] comp = go.GetComponentsInChildren<Transform>(true);

			// Rows outside the player list have themselves and all children hidden.
			if (i >= _playerList.Count || i < 0)
			{
				//フレンド以外を非表示
				foreach (Transform t in comp)
				{
					t.gameObject.SetActive(false);
				}
			}
			else
			{
				//フレンドを表示
				foreach (Transform t in comp)
				{
					t.gameObject.SetActive(true);
				}

				//プレイヤー情報設定
				RoomInviteFriendColum friendColum = go.transform.GetComponent<RoomInviteFriendColum>();
				friendColum.SetPlayerData(_playerList[i], _loadedList);

				// The delegate calls InviteFriendDialog by name, and its single parameter carries
				// the row index.
				EventDelegate ed = new EventDelegate(this, "InviteFriendDialog");

				//リストINDEXを入れておく
				ed.parameters[0].value = i;
				RoomInviteFriendColum friendColum2 = go.GetComponent<RoomInviteFriendColum>();
				// Cleared first because recycled rows would otherwise keep the previous row's
				// handler.
				friendColum2.ButtonObject.onClick.Clear();
				friendColum2.ButtonObject.onClick.Add(ed);

				// 要素数以下ならラインを表示、以上なら非表示
				if ((i + 1) == _playerList.Count)
					friendColum.UnderLineObject.SetActive(false);
				else
					friendColum.UnderLineObject.SetActive(true);
			}
		}

		public void DisableTouch()
		{
			_enableTouch = false;
		}

		protected void InviteFriendDialog( int inPlayerListIndex )
		{
			// After DisableTouch, presses do nothing.
			if (_enableTouch == false)
			{
				return;
			}

			SystemText _sysText = Data.SystemText;

			//プレイヤー情報ダイアログ作成
			GameObject _playerDialogObject = Instantiate(_inviteCheckDialogPrefab);

			//タブ切り替わったときに使うための変数
			_choicePlayerIndex = inPlayerListIndex;

			// ダイア ロ グ作成
			DialogBase _dialog = UIManager.GetInstance().CreateDialogClose(false,false);

			//プレイヤーダイアログ設定
			_playerDialogObject.GetComponent<FriendDataDialog>().SetPlayerData( _loadedList, _playerList[inPlayerListIndex] ,"RoomBattle_0060");

			//ダイアログの親の設定
			_dialog.SetTitleLabel(_sysText.Get("Common_0021"));
			// The player info prefab becomes the dialog body; the confirm button sends the invite
			// and the other closes the dialog.
			_dialog.SetObj(_playerDialogObject);
			_dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
			_dialog.SetButtonText(_sysText.Get("RoomBattle_0058"), _sysText.Get("Common_0005"));

			//表示の深さを重ねたダイアログの数分深くする
			_dialog.SetPanelDepth((_roomInviteClass.DialogList.Count * 100), false);

			//OKボタンを押したとき
			_dialog.onPushButton1 = () =>
			{
				//招待する
				InviteConnect();
			};

			//キャンセルボタンを押したとき
			_dialog.onPushButton2 = () =>
			{
				_dialog.Close();
			};

			_dialog.OnClose = () =>
			{
				// Removing closed dialogs keeps the list count, and so the depth of later dialogs,
				// in step with what is open.
				_roomInviteClass.DialogList.Remove(_dialog);
			};

			//ダイアログのリストに入れる
			_roomInviteClass.DialogList.Add(_dialog);
		}

		/// <summary>
		/// 招待ボタンを押したとき
		/// </summary>
		protected void InviteConnect()
		{
			InviteFriendTask task = new InviteFriendTask();
			int role;
			// Two-pick room battles send rule 2; every other battle type sends rule 1.
			if (RoomBase.ConnectController.BattleParameterInstance.BattleType != NetworkDefine.ServerBattleType.RoomTwoPick)
				role = SERVER_ROOM_RULE_NORMAL;
			else
				role = SERVER_ROOM_RULE_TWOPICK;
			
			task.SetParameter(_playerList[_choicePlayerIndex].ViewerId, role, RoomBase.ConnectController.RoomID);
			// InviteSuccessDialog is the callback passed for a completed request.
			StartCoroutine(Toolbox.NetworkManager.Connect(task, InviteSuccessDialog, null, null, true, false, true, true));
		}

		/// <summary>
		/// 招待成功時
		/// </summary>
		/// <param name="inResult"></param>
		protected void InviteSuccessDialog(NetworkTask.ResultCode inResult)
		{
			SystemText _sysText = Data.SystemText;

			// ダイア ロ グ作成
			DialogBase _dialog = UIManager.GetInstance().CreateDialogClose(false, false);

			_dialog.SetTitleLabel(_sysText.Get("Common_0021"));

			_dialog.SetText(_sysText.Get("RoomBattle_0061"), false);

			_dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

			//表示の深さを重ねたダイアログの数分深くする
			_dialog.SetPanelDepth((_roomInviteClass.DialogList.Count * 100), false);

			_dialog.OnClose = () =>
			{
				// Closing the success dialog records the invited player and closes every dialog in
				// the list.
				_roomInviteClass.InviteFriend = _playerList[_choicePlayerIndex];
				// ダイアログを全て閉じる
				_roomInviteClass.DialogAllClose();
			};


			// With no opponent in the room yet, the invited player is recorded and shown greyed at
			// once, before the dialog closes.
			if (_roomUI.IsExistOppo == false)
			{
				_roomInviteClass.InviteFriend = _playerList[_choicePlayerIndex];
				//相手プレイヤー表示
				_roomInviteClass.SetGrayEnemyInfo(_playerList[_choicePlayerIndex], true);
			}

			//ダイアログのリストに入れる
			_roomInviteClass.DialogList.Add(_dialog);
		}
	}
}
