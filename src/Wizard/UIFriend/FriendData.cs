/*
 * Drives one row of the friend list. After the base class shows the player's name and icons,
 * SetPlayerData reads the owning list's ChoiceCategory and the player's flags to choose the
 * buttons, status markers, time text and mission label, and binds each visible button to a
 * callback by method name. Each button callback plays a sound and hands a network action to
 * FriendClass.PlayerDialog. Each success handler shows a result dialog, prunes the cached lists
 * and calls SetGetServerData for the affected categories. Error handlers either treat certain
 * codes as success or refetch data, so PlayerData must stay bound until those callbacks return.
 */
using System;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
// using DB; (no such namespace; nothing here used it)
using UnityEngine;
using Wizard.ErrorDialog;

namespace Wizard.UIFriend
{
	using static Cute.Toolbox;
	using Dialog = Wizard.ErrorDialog.Dialog;
	/// <summary>
	/// Row bound to one Friend.PlayerData. FriendClass is the owning list, which supplies the
	/// chosen category, the confirm dialog, the shared PlayerList and the refresh calls.
	/// </summary>
	public class FriendData : FriendDataBase
	{
		[SerializeField]
		protected Friend FriendClass;

		[SerializeField]
		protected UILabel TimeText;

		/// <summary>
		/// Status markers shown only in the BATTLE_PLAYER category, and at most one at a time: the
		/// first when PlayerData.isFriend is set, the second when only isFriendApply is set.
		/// </summary>
		[SerializeField]
		protected GameObject isFriendObject;

		[SerializeField]
		protected GameObject isFriendApplyObject;

		/// <summary>
		/// The right button carries the main action in every category. The left button is made
		/// visible only by the APPLY_RECEIVED layout, which is also reused for battle players who
		/// sent an application.
		/// </summary>
		[SerializeField]
		private UIButton RightButton;

		[SerializeField]
		private UIButton LeftButton;

		[SerializeField]
		private UILabel RightButtonLabel;

		[SerializeField]
		private UILabel LeftButtonLabel;

		[SerializeField]
		private UILabel _labelMissionIcon;

		protected int EmblemId;

		protected int DegreeId;

		protected int RankId;

		/// <summary>
		/// Fills each static label from its TextId once. Entries with no Label assigned are
		/// skipped.
		/// </summary>
		private void Start()
		{
			SystemText systemText = Data.SystemText;
			for (int i = 0; i < StaticTextLabel.Length; i++)
			{
				if (StaticTextLabel[i].Label != null)
				{
					StaticTextLabel[i].Label.text = systemText.Get(StaticTextLabel[i].TextId);
				}
			}
		}

		/// <summary>
		/// ChoiceCategory must already be set on FriendClass, because layout, time text and buttons
		/// all read it. The base call runs first so that PlayerData is stored before SetTimeText
		/// and the callbacks use it.
		/// </summary>
		public override void SetPlayerData(Friend.PlayerData in_PlayerData, List<string> in_LoadList)
		{
			base.SetPlayerData(in_PlayerData, in_LoadList);
			SystemText systemText = Data.SystemText;
			SetNameLabelPosition();
			SetTimeText();
			// The label is shown for any mission type other than None, but only BeginnerMission
			// gets text. Any other nonzero type shows an empty label.
			SetActiveMissionIcon(in_PlayerData.MissionType != (int)MissionType.None);
			if (in_PlayerData.MissionType == (int)MissionType.BeginnerMission)
			{
				_labelMissionIcon.text = Data.SystemText.Get("Mission_0071");
			}
			else
			{
				_labelMissionIcon.text = string.Empty;
			}
			// EventDelegate.Set clears onClick before adding, so a rebind never leaves the
			// previous category's handler attached. Handlers are found by method name string, so
			// renaming a callback breaks the binding without a compile error.
			switch (FriendClass.ChoiceCategory)
			{
			case Friend.CATEGORY.FRIEND:
			{
				RightButton.gameObject.SetActive(true);
				LeftButton.gameObject.SetActive(false);
				RightButtonLabel.text = systemText.Get("OtherFriend_0035");
				EventDelegate buttonCallback = new EventDelegate(this, "FriendRemoveButtonCallBack");
				EventDelegate.Set(RightButton.onClick, buttonCallback);
				break;
			}
			case Friend.CATEGORY.APPLY_RECEIVED:
			{
				RightButton.gameObject.SetActive(true);
				LeftButton.gameObject.SetActive(true);
				RightButtonLabel.text = systemText.Get("OtherFriend_0037");
				LeftButtonLabel.text = systemText.Get("OtherFriend_0036");
				EventDelegate buttonCallback = new EventDelegate(this, "FriendAddButtonCallBack");
				EventDelegate.Set(RightButton.onClick, buttonCallback);
				buttonCallback = new EventDelegate(this, "FriendAddCancelButtonCallBack");
				EventDelegate.Set(LeftButton.onClick, buttonCallback);
				break;
			}
			case Friend.CATEGORY.APPLY_OUT:
			{
				RightButton.gameObject.SetActive(true);
				LeftButton.gameObject.SetActive(false);
				RightButtonLabel.text = systemText.Get("OtherFriend_0038");
				EventDelegate buttonCallback = new EventDelegate(this, "FriendApplyRemoveButtonCallBack");
				EventDelegate.Set(RightButton.onClick, buttonCallback);
				break;
			}
			case Friend.CATEGORY.BATTLE_PLAYER:
			{
				RightButton.gameObject.SetActive(true);
				LeftButton.gameObject.SetActive(false);
				RightButtonLabel.text = systemText.Get("OtherFriend_0031");
				EventDelegate buttonCallback = new EventDelegate(this, "FriendApplyButtonCallBack");
				EventDelegate.Set(RightButton.onClick, buttonCallback);
				break;
			}
			}
			// Battle players get a second pass that overrides the switch. isFriendApplyRecived is
			// tested first, so it wins over isFriend and isFriendApply and switches the row to the
			// same accept and reject pair as APPLY_RECEIVED.
			if (FriendClass.ChoiceCategory == Friend.CATEGORY.BATTLE_PLAYER)
			{
				if (PlayerData.isFriendApplyRecived)
				{
					RightButton.gameObject.SetActive(true);
					LeftButton.gameObject.SetActive(true);
					RightButtonLabel.text = systemText.Get("OtherFriend_0037");
					LeftButtonLabel.text = systemText.Get("OtherFriend_0036");
					EventDelegate buttonCallback = new EventDelegate(this, "FriendAddButtonCallBack");
					EventDelegate.Set(RightButton.onClick, buttonCallback);
					buttonCallback = new EventDelegate(this, "FriendAddCancelButtonCallBack");
					EventDelegate.Set(LeftButton.onClick, buttonCallback);
					isFriendObject.SetActive(value: false);
					isFriendApplyObject.SetActive(value: false);
				}
				else if (PlayerData.isFriend || PlayerData.isFriendApply)
				{
					// The switch already hid the left button, so here the row has no buttons and
					// only the marker shows.
					RightButton.gameObject.SetActive(false);
					if (PlayerData.isFriend)
					{
						isFriendObject.SetActive(value: true);
						isFriendApplyObject.SetActive(value: false);
					}
					else
					{
						isFriendObject.SetActive(value: false);
						isFriendApplyObject.SetActive(value: true);
					}
				}
				else
				{
					isFriendObject.SetActive(value: false);
					isFriendApplyObject.SetActive(value: false);
				}
			}
			else
			{
				// Outside BATTLE_PLAYER both markers are always off, whatever the flags say.
				isFriendObject.SetActive(value: false);
				isFriendApplyObject.SetActive(value: false);
			}
		}

		/// <summary>
		/// Toggles the whole label object, not just its text.
		/// </summary>
		public void SetActiveMissionIcon(bool isActive)
		{
			_labelMissionIcon.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// FRIEND rows have no time line, so the name drops to y -2 and the time label is hidden.
		/// Every other category keeps the name at y 9.2 above the time text.
		/// </summary>
		private void SetNameLabelPosition()
		{
			if (FriendClass.ChoiceCategory == Friend.CATEGORY.FRIEND)
			{
				FriendName.transform.localPosition = NAME_LABEL_POSITION_WITHOUT_TIME_LABEL;
				TimeText.gameObject.SetActive(false);
			}
			else
			{
				FriendName.transform.localPosition = NAME_LABEL_POSITION_WITH_TIME_LABEL;
				TimeText.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Received and sent applications show ago-text built from the apply time converted to
		/// local time. Battle players show a short local date plus the battle type name. FRIEND and
		/// any unlisted category get an empty string.
		/// </summary>
		private void SetTimeText()
		{
			string timeText = "";
			switch (FriendClass.ChoiceCategory)
			{
			case Friend.CATEGORY.APPLY_RECEIVED:
				timeText = Data.SystemText.Get("OtherFriend_0045", ConvertTime.DateTimeToAgoText(PlayerData.ApplyReceivedTime.ToLocalTime()));
				break;
			case Friend.CATEGORY.APPLY_OUT:
				timeText = Data.SystemText.Get("OtherFriend_0043", ConvertTime.DateTimeToAgoText(PlayerData.ApplyTime.ToLocalTime()));
				break;
			case Friend.CATEGORY.BATTLE_PLAYER:
				timeText = Data.SystemText.Get("OtherFriend_0044", ConvertTime.ToLocal(PlayerData.BattleTime, ConvertTime.FORMAT.DATE_SHORT), UIUtil.GetBattleTypeName(PlayerData.BattleParameter.BattleType));
				break;
			}
			TimeText.text = timeText;
		}

		protected void FriendRemoveButtonCallBack()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			// FriendClass.PlayerDialog receives the player, the network action to run and four
			// text keys.
			FriendClass.PlayerDialog(PlayerData, null, _FriendRemoveTask, "OtherFriend_0035", "Common_0005", "OtherFriend_0012", "OtherFriend_0015");
		}

		protected void _FriendRemoveTask()
		{
			FriendRejectTask friendRejectTask = new FriendRejectTask();
			friendRejectTask.SetParameter(PlayerData.ViewerId);
			// Result-code popups are suppressed so that ErrorCodeDialogFriendRemove alone decides
			// what the user sees on failure.
			friendRejectTask.SkipAllCuteResultCodeCheckErrorPopup();
			StartCoroutine(NetworkManager.Connect(friendRejectTask, FriendRemoveSuccess, null, ErrorCodeDialogFriendRemove, true, false, true));
		}

		/// <summary>
		/// Removes the player by ViewerId from the global friend cache and from PlayerList. The
		/// friend count used by the cap check in FriendAddButtonCallBack therefore shrinks at once.
		/// </summary>
		public void FriendRemoveSuccess(NetworkTask.ResultCode in_ResultCode)
		{
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
			dialogBase.SetTitleLabel(Data.SystemText.Get("Dia_Friend_001_Title"));
			dialogBase.SetText(Data.SystemText.Get("OtherFriend_0048"));
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			Data.FriendInfo.data.friendList.RemoveAll((UserFriend x) => x.viewerId == PlayerData.ViewerId);
			FriendClass.PlayerList.RemoveAll((Friend.PlayerData x) => x.ViewerId == PlayerData.ViewerId);
			FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
			FriendClass.CategoryMenuUpdate();
		}

		protected void FriendApplyButtonCallBack()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			FriendClass.PlayerDialog(PlayerData, null, _FriendApplyTask, "OtherFriend_0031", "Common_0005", "OtherFriend_0032", "OtherFriend_0019");
		}

		protected void _FriendApplyTask()
		{
			FriendApplySendTask friendApplySendTask = new FriendApplySendTask();
			friendApplySendTask.SetParameter(PlayerData.ViewerId);
			friendApplySendTask.SkipAllCuteResultCodeCheckErrorPopup();
			// ErrorCodeApply handles failures and refreshes the battle list on every error.
			StartCoroutine(NetworkManager.Connect(friendApplySendTask, FriendApplySuccess, null, ErrorCodeApply, true, false, true));
		}

		/// <summary>
		/// The player stays in PlayerList and only has isFriendApply set to true. After the
		/// refetch, the battle row shows the apply marker instead of a button.
		/// </summary>
		public void FriendApplySuccess(NetworkTask.ResultCode in_ResultCode)
		{
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
			dialogBase.SetTitleLabel(Data.SystemText.Get("Dia_Friend_012_Title"));
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialogBase.SetText(Data.SystemText.Get("OtherFriend_0049"));
			Friend.PlayerData playerData = FriendClass.PlayerList.Find((Friend.PlayerData x) => x.ViewerId == PlayerData.ViewerId);
			// Entries for this viewer are dropped from the sent-apply cache, and APPLY_OUT is
			// flagged so that the new application is fetched.
			Data.SendFriendApplyInfo.data.applyList.RemoveAll((FriendApply x) => x.viewerId == PlayerData.ViewerId);
			playerData.isFriendApply = true;
			FriendClass.SetGetServerData(Friend.CATEGORY.APPLY_OUT);
			FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
			PlayedTogetherInfoTask playedTogetherInfoTask = new PlayedTogetherInfoTask();
			playedTogetherInfoTask.SetParameter();
			// The coroutine runs on FriendClass rather than this row, so in Unity its lifetime
			// follows the list's GameObject and not this row's.
			FriendClass.StartCoroutine(NetworkManager.Connect(playedTogetherInfoTask, FriendClass.SetBattlePlayerList));
		}

		protected void FriendApplyRemoveButtonCallBack()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			FriendClass.PlayerDialog(PlayerData, null, _FriendApplyRemoveTask, "OtherFriend_0031", "Common_0005", "Dia_Friend_007_Button", "OtherFriend_0016");
		}

		protected void _FriendApplyRemoveTask()
		{
			FriendApplyCancelTask friendApplyCancelTask = new FriendApplyCancelTask();
			// The cancel request sends ApplyId, and both the success path and the error path match
			// entries by ApplyId.
			friendApplyCancelTask.SetParameter(PlayerData.ApplyId);
			friendApplyCancelTask.SkipAllCuteResultCodeCheckErrorPopup();
			StartCoroutine(NetworkManager.Connect(friendApplyCancelTask, FriendApplyRemoveSuccess, null, ErrorCodeDialogApplyRemove, true, false, true));
		}

		/// <summary>
		/// Also reused by ApplyRemoveErrorExec when the refetched friend list shows no friendship
		/// with this player.
		/// </summary>
		public void FriendApplyRemoveSuccess(NetworkTask.ResultCode in_ResultCode)
		{
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
			dialogBase.SetTitleLabel(Data.SystemText.Get("Dia_Friend_008_Title"));
			dialogBase.SetText(Data.SystemText.Get("OtherFriend_0050"));
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			FriendClass.PlayerList.RemoveAll((Friend.PlayerData x) => x.ApplyId == PlayerData.ApplyId);
			Data.SendFriendApplyInfo.data.applyList.RemoveAll((FriendApply x) => x.id == PlayerData.ApplyId);
			FriendClass.CategoryMenuUpdate();
			FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
		}

		/// <summary>
		/// The cap is checked before confirming. With FriendMax 100 and 100 cached friends, 100
		/// &lt;= 100 shows the limit dialog and no task runs. With 99 cached friends the confirm
		/// dialog opens.
		/// </summary>
		protected void FriendAddButtonCallBack()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			if (FriendClass.FriendMax <= Data.FriendInfo.data.friendList.Count)
			{
				DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
				dialogBase.SetTitleLabel(Data.SystemText.Get("OtherFriend_0005"));
				dialogBase.SetText(Data.SystemText.Get("OtherFriend_0063"));
				dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			}
			else
			{
				FriendClass.PlayerDialog(PlayerData, null, _FriendAddTask, "OtherFriend_0005", "Common_0005", "OtherFriend_0014", "OtherFriend_0062");
			}
		}

		protected void _FriendAddTask()
		{
			FriendApplyApproveTask task = new FriendApplyApproveTask();
			task.SetParameter(PlayerData.ApplyId);
			task.SkipAllCuteResultCodeCheckErrorPopup();
			// The lambda captures task so the handler can read the RewardList filled in by the
			// request. The result code itself is ignored.
			StartCoroutine(NetworkManager.Connect(task, (NetworkTask.ResultCode code) => FriendAddOk(task.RewardList), null, ErrorCodeDialogAddOk, true, false, true));
		}

		/// <summary>
		/// Name label positions that differ only in y: 9.2 with the time line and -2 without it.
		/// </summary>
		private readonly Vector3 NAME_LABEL_POSITION_WITH_TIME_LABEL = new Vector3(-309f, 9.2f, 0f);

		private readonly Vector3 NAME_LABEL_POSITION_WITHOUT_TIME_LABEL = new Vector3(-309f, -2f, 0f);

		/// <summary>
		/// The reward dialog opens only after this dialog closes, and only when the server returned
		/// a list. The accepted entry leaves PlayerList and the received-apply cache by ApplyId,
		/// and FRIEND is flagged.
		/// </summary>
		public void FriendAddOk(List<ReceivedReward> rewardList)
		{
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
			dialogBase.SetTitleLabel(Data.SystemText.Get("Dia_Friend_002_Title"));
			dialogBase.SetText(Data.SystemText.Get("OtherFriend_0051"));
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			if (rewardList != null)
			{
				dialogBase.OnClose = delegate
				{
					CreateRewardDialog(rewardList);
				};
			}
			FriendClass.PlayerList.RemoveAll((Friend.PlayerData x) => x.ApplyId == PlayerData.ApplyId);
			Data.ReceiveFriendApplyInfo.data.applyList.RemoveAll((FriendApply x) => x.id == PlayerData.ApplyId);
			FriendClass.SetGetServerData(Friend.CATEGORY.FRIEND);
			// When the battle list is on screen it is refetched now. Otherwise it is only flagged.
			if (FriendClass.ChoiceCategory == Friend.CATEGORY.BATTLE_PLAYER)
			{
				PlayedTogetherInfoTask playedTogetherInfoTask = new PlayedTogetherInfoTask();
				playedTogetherInfoTask.SetParameter();
				FriendClass.StartCoroutine(NetworkManager.Connect(playedTogetherInfoTask, FriendClass.SetBattlePlayerList));
			}
			else
			{
				FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
			}
			FriendClass.CategoryMenuUpdate();
			DecrementReceiveFriendApplyCount();
		}

		/// <summary>
		/// The title depends on the accepted player's mission type. Every reward goes into one new
		/// copy of the reward prefab, and EndCreate runs once after all are added.
		/// </summary>
		private void CreateRewardDialog(List<ReceivedReward> rewardList)
		{
			string dialogTitle = string.Empty;
			if (PlayerData.MissionType == (int)MissionType.BeginnerMission)
			{
				dialogTitle = Data.SystemText.Get("Mission_0072");
			}
			else
			{
				dialogTitle = Data.SystemText.Get("Story_0029");
			}
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
			dialogBase.SetTitleLabel(dialogTitle);
			dialogBase.SetSize(DialogBase.Size.M);
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			GameObject rewardObject = UnityEngine.Object.Instantiate(UIManager.GetInstance().GetRewardDialogPrefab().gameObject);
			dialogBase.SetObj(rewardObject);
			RewardBase rewardBase = rewardObject.GetComponent<RewardBase>();
			foreach (ReceivedReward reward in rewardList)
			{
				rewardBase.AddReward(reward);
			}
			rewardBase.EndCreate();
		}

		/// <summary>
		/// Keeps the footer badge in step with the local count. It runs once for each accepted or
		/// rejected received application, including the rejection handled through error 1559.
		/// </summary>
		private void DecrementReceiveFriendApplyCount()
		{
			Data.MyPageNotifications.data.ReceiveFriendApplyCount--;
			UIManager.GetInstance()._Footer.UpdateOtherBadgeIcon();
		}

		protected void FriendAddCancelButtonCallBack()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			FriendClass.PlayerDialog(PlayerData, null, _FriendAddCancelTask, "OtherFriend_0005", "Common_0005", "Dia_Friend_003_Button", "OtherFriend_0064");
		}

		protected void _FriendAddCancelTask()
		{
			FriendApplyRejectTask friendApplyRejectTask = new FriendApplyRejectTask();
			friendApplyRejectTask.SetParameter(PlayerData.ApplyId);
			friendApplyRejectTask.SkipAllCuteResultCodeCheckErrorPopup();
			// ErrorCodeDialogAddCancel handles failures.
			StartCoroutine(NetworkManager.Connect(friendApplyRejectTask, FriendAddCancelSuccess, null, ErrorCodeDialogAddCancel, true, false, true));
		}

		/// <summary>
		/// Uses the same cleanup as FriendAddOk, without the reward dialog and the FRIEND refresh.
		/// </summary>
		public void FriendAddCancelSuccess(NetworkTask.ResultCode in_ResultCode)
		{
			DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
			dialogBase.SetTitleLabel(Data.SystemText.Get("Dia_Friend_004_Title"));
			dialogBase.SetText(Data.SystemText.Get("OtherFriend_0052"));
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			FriendClass.PlayerList.RemoveAll((Friend.PlayerData x) => x.ApplyId == PlayerData.ApplyId);
			Data.ReceiveFriendApplyInfo.data.applyList.RemoveAll((FriendApply x) => x.id == PlayerData.ApplyId);
			FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
			if (FriendClass.ChoiceCategory == Friend.CATEGORY.BATTLE_PLAYER)
			{
				PlayedTogetherInfoTask playedTogetherInfoTask = new PlayedTogetherInfoTask();
				playedTogetherInfoTask.SetParameter();
				FriendClass.StartCoroutine(NetworkManager.Connect(playedTogetherInfoTask, FriendClass.SetBattlePlayerList));
			}
			FriendClass.CategoryMenuUpdate();
			DecrementReceiveFriendApplyCount();
		}

		/// <summary>
		/// Error 1557 takes the full success path, with its dialog and cache cleanup. Any other
		/// code shows the error dialog for that number.
		/// </summary>
		public void ErrorCodeDialogFriendRemove(int in_ErrorNo)
		{
			if (in_ErrorNo == 1557)
			{
				FriendRemoveSuccess(NetworkTask.ResultCode.Success);
			}
			else
			{
				Dialog.Create(in_ErrorNo);
			}
		}

		/// <summary>
		/// Always shows the error, then refreshes the battle list as the success path would, so the
		/// row's flags are rebuilt from the server.
		/// </summary>
		public void ErrorCodeApply(int in_ErrorNo)
		{
			Dialog.Create(in_ErrorNo);
			if (FriendClass.ChoiceCategory == Friend.CATEGORY.BATTLE_PLAYER)
			{
				PlayedTogetherInfoTask playedTogetherInfoTask = new PlayedTogetherInfoTask();
				playedTogetherInfoTask.SetParameter();
				FriendClass.StartCoroutine(NetworkManager.Connect(playedTogetherInfoTask, FriendClass.SetBattlePlayerList));
			}
			else
			{
				FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
			}
		}

		/// <summary>
		/// For 1559, FRIEND is flagged and received applications are refetched, and AddOkErrorExec
		/// shows the error only once the new data arrives. Other codes show at once. The battle
		/// list refresh below runs in both cases.
		/// </summary>
		public void ErrorCodeDialogAddOk(int in_ErrorNo)
		{
			if (in_ErrorNo == 1559)
			{
				FriendClass.SetGetServerData(Friend.CATEGORY.FRIEND);
				ReceiveFriendApplyInfoTask receiveFriendApplyInfoTask = new ReceiveFriendApplyInfoTask();
				receiveFriendApplyInfoTask.SetParameter();
				StartCoroutine(NetworkManager.Connect(receiveFriendApplyInfoTask, AddOkErrorExec));
			}
			else
			{
				Dialog.Create(in_ErrorNo);
			}
			if (FriendClass.ChoiceCategory == Friend.CATEGORY.BATTLE_PLAYER)
			{
				PlayedTogetherInfoTask playedTogetherInfoTask = new PlayedTogetherInfoTask();
				playedTogetherInfoTask.SetParameter();
				FriendClass.StartCoroutine(NetworkManager.Connect(playedTogetherInfoTask, FriendClass.SetBattlePlayerList));
			}
			else
			{
				FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
			}
		}

		/// <summary>
		/// Rebuilds the received-apply rows from the refetched data, then shows error 1559.
		/// </summary>
		public void AddOkErrorExec(NetworkTask.ResultCode in_ResultCode)
		{
			FriendClass.SetApplyRecivedPlayerList();
			Dialog.Create(1559);
		}

		/// <summary>
		/// For 1559, FriendAddCancelSuccess runs, including its badge decrement and its own battle
		/// refresh, before the refresh below.
		/// </summary>
		public void ErrorCodeDialogAddCancel(int in_ErrorNo)
		{
			if (in_ErrorNo == 1559)
			{
				FriendAddCancelSuccess(NetworkTask.ResultCode.Success);
			}
			else
			{
				Dialog.Create(in_ErrorNo);
			}
			if (FriendClass.ChoiceCategory == Friend.CATEGORY.BATTLE_PLAYER)
			{
				PlayedTogetherInfoTask playedTogetherInfoTask = new PlayedTogetherInfoTask();
				playedTogetherInfoTask.SetParameter();
				FriendClass.StartCoroutine(NetworkManager.Connect(playedTogetherInfoTask, FriendClass.SetBattlePlayerList));
			}
			else
			{
				FriendClass.SetGetServerData(Friend.CATEGORY.BATTLE_PLAYER);
			}
		}

		/// <summary>
		/// For 1559, the friend list is refetched and ApplyRemoveErrorExec decides from it. Other
		/// codes just show their error.
		/// </summary>
		public void ErrorCodeDialogApplyRemove(int in_ErrorNo)
		{
			if (in_ErrorNo == 1559)
			{
				FriendInfoTask friendInfoTask = new FriendInfoTask();
				friendInfoTask.SetParameter();
				StartCoroutine(NetworkManager.Connect(friendInfoTask, ApplyRemoveErrorExec));
			}
			else
			{
				Dialog.Create(in_ErrorNo);
			}
		}

		/// <summary>
		/// If the player now appears in the friend list, a separate dialog is shown and the entry
		/// is removed by ApplyId without flagging BATTLE_PLAYER. Otherwise the normal cancel
		/// success runs.
		/// </summary>
		public void ApplyRemoveErrorExec(NetworkTask.ResultCode in_ResultCode)
		{
			if (Data.FriendInfo.data.friendList.Find((UserFriend x) => x.viewerId == PlayerData.ViewerId) != null)
			{
				DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
				dialogBase.SetTitleLabel(Data.SystemText.Get("Dia_Friend_013_Title"));
				dialogBase.SetText(Data.SystemText.Get("OtherFriend_0056"));
				dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				FriendClass.PlayerList.RemoveAll((Friend.PlayerData x) => x.ApplyId == PlayerData.ApplyId);
				Data.SendFriendApplyInfo.data.applyList.RemoveAll((FriendApply x) => x.id == PlayerData.ApplyId);
				FriendClass.CategoryMenuUpdate();
			}
			else
			{
				FriendApplyRemoveSuccess(NetworkTask.ResultCode.Success);
			}
		}

		/// <summary>
		/// Mirrors the integer values of PlayerData.MissionType (0 None, 1 BeginnerMission), which
		/// are compared through int casts.
		/// </summary>
		private enum MissionType
		{
			None,
			BeginnerMission
		}
	}
}
