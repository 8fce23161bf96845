using System.Collections.Generic;
using UnityEngine;
using static Cute.Toolbox;

namespace Wizard.RoomMatch
{
	/// <summary>
	/// The room invitations received (Data.FriendInfo after InviteGetListTask): one row per
	/// inviting player with a join button. Joining accepts the invitation (InviteAcceptTask) and
	/// enters the inviter's room as a visitor through the home's battle page.
	/// </summary>
	public class RoomInviteReceiveDialog : MonoBehaviour
	{
		private const float ROW_HEIGHT = 70f;

		/// <summary>The home that opened the list (its battle page joins the room).</summary>
		public MyPageMenu MyPageClass { get; set; }

		private DialogBase _dialog;
		private bool _isConnecting;

		/// <summary>Fills the list from the received invitations and shows it in a dialog.</summary>
		public void SetFriendList()
		{
			_dialog = UIManager.GetInstance().CreateDialogClose();
			_dialog.SetSize(DialogBase.Size.M);
			_dialog.SetTitleLabel(Data.SystemText.Get("RoomBattle_Invite_Title"));
			_dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			_dialog.SetObj(gameObject);

			List<UserFriend> inviters = Data.FriendInfo.data.friendList;
			for (int i = 0; i < inviters.Count; i++)
			{
				AddRow(inviters[i], i);
			}
		}

		private void AddRow(UserFriend inviter, int index)
		{
			GameObject row = NGUITools.AddChild(gameObject);
			row.name = "Invite" + inviter.viewerId;
			row.transform.localPosition = new Vector3(0f, -ROW_HEIGHT * index, 0f);
			UILabel nameLabel = NGUITools.AddChild<UILabel>(row);
			nameLabel.text = inviter.name;
			UIButton joinButton = NGUITools.AddChild<UIButton>(row);
			joinButton.name = "JoinButton";
			UILabel joinLabel = NGUITools.AddChild<UILabel>(joinButton.gameObject);
			joinLabel.text = Data.SystemText.Get("RoomBattle_Invite_Join");
			joinButton.onClick.Add(new EventDelegate(() => Accept(inviter)));
		}

		private void Accept(UserFriend inviter)
		{
			if (_isConnecting)
			{
				return;
			}
			_isConnecting = true;
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			InviteAcceptTask task = new InviteAcceptTask();
			task.SetParameter(inviter.viewerId);
			UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, (result) =>
			{
				_isConnecting = false;
				if (_dialog != null)
				{
					_dialog.Close();
				}
				if (MyPageClass == null)
				{
					return;
				}
				MyPageClass.RoomInviteClear();
				RoomConnectController.InitializeParameter param = new RoomConnectController.InitializeParameter(
					RoomConnectController.PositionMode.VISITOR, Data.InviteFriendBattle.BattleParameterInstance, Data.InviteFriendBattle.RoomId);
				MyPageClass.StartCoroutine(MyPageClass.BattleMenu.JoinRoom(param, true));
			}, (result) =>
			{
				_isConnecting = false;
			}));
		}
	}
}
