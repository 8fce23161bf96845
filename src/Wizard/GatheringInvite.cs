/*
 * Runs the invite tab of a gathering for its parent GatheringJoining. Show asks for the player's
 * own gathering info and lets the parent check whether the gathering state changed. Only if it has
 * not changed does Show load the pending invite list, where each entry offers a cancel.
 * Invitations can be sent by picking from a friend list or by searching a viewer ID, and each path
 * ends in a confirmation dialog and a GatheringInviteTask. After a successful invite or cancel,
 * the parent's ReOpenCurrentCategory destroys this object and builds a fresh one, which reloads
 * everything. The copy button reuses the self-info task that Show stored, so Show must run first.
 */
using System;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
	using static Cute.Toolbox;
	public class GatheringInvite : MonoBehaviour
	{
		[SerializeField]
		private UIButton _userIdSearchButton;

		[SerializeField]
		private UIButton _friendInviteButton;

		[SerializeField]
		private GameObject _idInputDialogPrefab;

		[SerializeField]
		private GameObject _userDataDialogPrefab;

		[SerializeField]
		private GameObject _friendListDialogPrefab;

		[SerializeField]
		private UserListView _friendViewOriginal;

		[SerializeField]
		private GameObject _inviteNoneRoot;


		[SerializeField]
		private UIButton _twitterButton;

		[SerializeField]
		private UILabel _twitterButtonText;

		private GatheringInviteUserListTask _inviteUserListTask;

		/// <summary>
		/// Panel depths for the ID input dialog, the friend selection dialog and the invite
		/// confirmation dialog.
		/// </summary>
		private const int ID_INPUT_PANEL_DEPTH = 19;
		private const int FRIEND_SELECT_PANEL_DEPTH = 30;
		private const int FRIEND_INVITE_CONFIRM_PANEL_DEPTH = 30;

		private GatheringJoining _parent;


		/// <summary>
		/// Kept from Show so GetTweetText can read hash tags and gathering info later.
		/// </summary>
		private GatheringGetSelfInfoTask _selfInfoTask;
		private void Start()
		{
			this._userIdSearchButton.onClick.Add(new EventDelegate(() => this.OnClickUserIdSearch()));
			this._friendInviteButton.onClick.Add(new EventDelegate(() => this.OnClickFriendInviteButton()));
			_twitterButtonText.text = Data.SystemText.Get("RoomBattle_0185");
			this._twitterButton.onClick.Add(new EventDelegate(() => this.CopyInviteText()));
		}

		public void Show(GatheringJoining parent)
		{
			_parent = parent;

			_selfInfoTask = new GatheringGetSelfInfoTask(true);
			base.StartCoroutine(NetworkManager.Connect(
				_selfInfoTask,
				(selfInfoErrorCode) =>
			   {
				   // CheckChangeStatus returns true and shows its own dialog when the state
				   // changed; in that case the invite list is not requested.
				   if (!parent.CheckChangeStatus(_selfInfoTask.Info)) {
					   GatheringInviteUserListTask inviteListTask = new GatheringInviteUserListTask();
					   base.StartCoroutine(NetworkManager.Connect(
						   inviteListTask,
						   (code) => OnReceiveInviteList(inviteListTask)));
				   }
			   }
			));

		}

		private void OnReceiveInviteList(GatheringInviteUserListTask task)
		{
			_inviteUserListTask = task;
			// The "none" placeholder shows only when there are no pending invites.
			this._inviteNoneRoot.SetActive(task.InviteUserInfoList.Count == 0);

			string buttonText = Data.SystemText.Get("Guild_List_0014");

			var userList = new List<UserInfoBase>();
			foreach (GatheringInviteUserListTask.InviteUserInfo info in task.InviteUserInfoList)
			{
				userList.Add(info.userInfo);
			}

			// Every row's button opens the cancel confirmation for that user.
			UserListView.CreateView(
				this._friendViewOriginal.gameObject,
				base.gameObject,
				userList,
				(userInfo) => OnClickInviteCancel(userInfo),
				buttonText);
		}

		private void OnClickInviteCancel(UserInfoBase userInfo)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			SystemText systemText = Data.SystemText;
			UserDataDialog userDataDialog = UserDataDialog.Create(this._userDataDialogPrefab, userInfo, systemText.Get("Gathering_Invite_0002"));
			DialogBase dialog = userDataDialog.Dialog;
			userDataDialog.SetDiscriptionLabel(systemText.Get("Guild_List_0015"));
			dialog.SetButtonText(systemText.Get("Guild_List_0016"), null, null);
			dialog.SetPanelDepth(30, false);
			dialog.onPushButton1 = delegate ()
			{
				// The confirm button cancels this user's invite.
				InviteCancel(userInfo as GatheringUserInfo);
			};
		}

		private void InviteCancel(GatheringUserInfo userInfo)
		{
			var task = new GatheringInviteCancelTask();
			// Maps the viewer ID back to its invite ID through the list task that
			// OnReceiveInviteList stored, so the list must have loaded first.
			task.SetParameter(_inviteUserListTask.GetInviteIdFromViewerId(userInfo.ViewerId));
			base.StartCoroutine(NetworkManager.Connect(
				task, 
				(code) => 
				{
					// Rebuilds the invite tab so the cancelled entry disappears.
					_parent.ReOpenCurrentCategory();
				}));
		}

		private void OnClickFriendInviteButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			var task = new GatheringFriendListTask();
			base.StartCoroutine(NetworkManager.Connect(task, 
				(code) => {
					OnReceiveFriendList(task);
				}
			));
		}

		private void OnReceiveFriendList(GatheringFriendListTask task)
		{
			// An empty friend list shows a notice instead of a selection dialog.
			if (task.InviteFriendList.Count <= 0)
			{
				ShowNoFriendDialog();
				return;
			}
			var userList = new List<UserInfoBase>();

			foreach (GatheringFriendListTask.InviteFriendData info in task.InviteFriendList)
			{
				userList.Add(info);
			}

			var buttonText = Data.SystemText.Get("Guild_List_0007");

			var friendList = UserListView.CreateDialog(
				this._friendListDialogPrefab,
				userList,
				(userInfo) => OnSelectInviteFriend(userInfo),
				buttonText);
			friendList.Dialog.SetPanelDepth(FRIEND_SELECT_PANEL_DEPTH, false);
			friendList.Dialog.SetTitleLabel(Data.SystemText.Get("Guild_List_0006"));
			// Plates sit one step above the dialog panel, at 30 + 1 = 31.
			friendList.PanelDepth = FRIEND_SELECT_PANEL_DEPTH + 1;
			// Each plate must carry a GatheringFriendInviteListPlate component for this
			// customisation to work.
			friendList.PlateCustomize = FriendListePlateCustomize;

			// Replaces the handler given to CreateDialog. It adds the button sound and closes the
			// list once the confirmation dialog is opened.
			friendList.OnSelect = (userInfo) =>
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
				OnSelectInviteFriend(userInfo);
				friendList.Dialog.Close();
			};
		}

		private void FriendListePlateCustomize(UserListViewPlate friendListPlate, UserInfoBase userInfoBase)
		{
			// The cast succeeds because userList was built only from InviteFriendData entries.
			var friendData = userInfoBase as GatheringFriendListTask.InviteFriendData;

			friendListPlate.gameObject.GetComponent<GatheringFriendInviteListPlate>().Initialize(friendData);
		}

		private void OnSelectInviteFriend(UserInfoBase userInfo)
		{

			SystemText systemText = Data.SystemText;
			UserDataDialog userDataDialog = UserDataDialog.Create(this._userDataDialogPrefab, userInfo, systemText.Get("Gathering_Invite_0002"));
			DialogBase dialog = userDataDialog.Dialog;
			userDataDialog.SetDiscriptionLabel(systemText.Get("Gathering_Invite_0003"));
			dialog.SetButtonText(Data.SystemText.Get("Guild_List_0011"), null, null);
			dialog.SetPanelDepth(FRIEND_INVITE_CONFIRM_PANEL_DEPTH, false);
			dialog.onPushButton1 = delegate ()
			{
				Invite(userInfo as GatheringUserInfo);
			};
		}

		private void ShowNoFriendDialog()
		{

			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
			dialogBase.SetText(Data.SystemText.Get("Gathering_Invite_0005"), false);
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialogBase.SetSize(DialogBase.Size.S);
		}

		private void OnClickUserIdSearch()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			// The instantiated input view is embedded in a generic close dialog through SetObj
			// before it is initialised with that dialog.
			GuildInputViewerIdDialog inputDialog = UnityEngine.Object.Instantiate<GameObject>(this._idInputDialogPrefab).GetComponent<GuildInputViewerIdDialog>();
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
			dialogBase.SetTitleLabel(Data.SystemText.Get("Guild_List_0002"));
			dialogBase.SetSize(DialogBase.Size.S);
			dialogBase.SetObj(inputDialog.gameObject);
			dialogBase.SetPanelDepth(ID_INPUT_PANEL_DEPTH, false);
			inputDialog.InitializeDialog(dialogBase);
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialogBase.SetButtonText(Data.SystemText.Get("Guild_List_0005"), null, null);
			// InputValue is read when the button is pressed, not when the dialog is built.
			dialogBase.onPushButton1 = () => FindViewerIdUser(inputDialog.InputValue);
		}
		private void FindViewerIdUser(int search_viewer_id)
		{
			FriendUserSearchTask task = new FriendUserSearchTask();
			task.SetParameter(search_viewer_id);

			base.StartCoroutine(NetworkManager.Connect(task, 
				(code) => {
					// The found user is taken from the shared Data.SearchUserInfo, not from the
					// task object.
					GatheringUserInfo userInfo = new GatheringUserInfo(Data.SearchUserInfo.data.user);
					SystemText systemText = Data.SystemText;
					UserDataDialog userDataDialog = UserDataDialog.Create(this._userDataDialogPrefab, userInfo, systemText.Get("Gathering_Invite_0002"));
					DialogBase dialog = userDataDialog.Dialog;
					userDataDialog.SetDiscriptionLabel(systemText.Get("Gathering_Invite_0003"));
					dialog.SetButtonText(Data.SystemText.Get("Guild_List_0011"), null, null);
					dialog.onPushButton1 = delegate ()
					{
						this.Invite(userInfo);
					};
				}));
		}
		private void Invite(GatheringUserInfo user)
		{
			var task = new GatheringInviteTask();
			// The invite request carries the viewer ID as a string.
			task.SetParameter(user.ViewerId.ToString());
			base.StartCoroutine(NetworkManager.Connect(task,
				(code) => OnSuccessInvite()
			));
		}

		private void OnSuccessInvite()
		{
			// The tab is rebuilt only after the success dialog closes.
			UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Gathering_Invite_0004")).OnClose = delegate ()
			{
				_parent.ReOpenCurrentCategory();
			};
		}

		private void CopyInviteText()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			this.CreateDialog(Data.SystemText.Get("RoomBattle_0186"), Data.SystemText.Get("Gathering_0044"));
			// The notice dialog is created first, then the text is placed on the clipboard.
			NativePluginWrapper.SetStringToClipboard(GetTweetText());
		}

		private string GetTweetText()
		{
			string hashTags = _selfInfoTask._hashTags;

			var gatheringInfo = _selfInfoTask.Info;

			string gatheringTypeString = GatheringUtility.GetGatheringTypeString(gatheringInfo);

			// Combines the format label and the win-type label with a slash, as in "<format>/<win
			// type>".
			string formatString = GetFormatTexForHashTag(gatheringInfo.Rule.BattleParameterInstance.DeckFormat) + "/" + Wizard.RoomMatch.RoomRuleSetting.GetWinTypeString(gatheringInfo.Rule.BattleParameterInstance.Rule);

			// Fills the template with five arguments in order: hash tags, gathering ID, type text,
			// format text and short start time.
			return Data.SystemText.Get("Gathering_0043", new string[] { hashTags, gatheringInfo.Id, gatheringTypeString, formatString, gatheringInfo.BattleStartTimeShort });
		}

		private string GetFormatTexForHashTag(Format deckFormat)
		{

			// Five formats use dedicated text keys; any other format falls back to
			// FormatBehaviorManager.GetFormatName.
			if (deckFormat == Format.Hof)
			{
				return Data.SystemText.Get("RoomBattle_0188");
			}
			if (deckFormat == Format.Windfall)
			{
				return Data.SystemText.Get("RoomBattle_0193");
			}
			if (deckFormat == Format.Crossover)
			{
				return Data.SystemText.Get("RoomBattle_0194");
			}
			if (deckFormat == Format.MyRotation)
			{
				return Data.SystemText.Get("RoomBattle_0205");
			}
			if (deckFormat == Format.Avatar)
			{
				return Data.SystemText.Get("RoomBattle_0208");
			}
			return FormatBehaviorManager.GetFormatName(deckFormat);
		}
		private void CreateDialog(string title, string msg)
		{

			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
			dialogBase.SetTitleLabel(title);
			dialogBase.SetText(msg, false);
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		}
	}
}
