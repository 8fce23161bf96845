/*
 * Shows another player's profile in a dialog with a button that sends a friend request, then
 * reports the server's answer in a second dialog. Init opens the profile dialog, and its right
 * button starts the request. The request's success or failure callback opens an OK dialog or an
 * error dialog, unless DialogStop was called first. Icon resources load in the background and are
 * added to the shared load list once the load finishes.
 */
using Wizard;
using Wizard.UIFriend;
using static Wizard.UIFriend.Friend;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using System;
using Wizard.ErrorDialog;

namespace Wizard.UIFriend
{
	public class RoomFriendTask : MonoBehaviour
	{
		[SerializeField]
		protected GameObject _dialogSetObject;

		protected PlayerData _playerData;
		protected List<string> _loadList;

		protected DialogBase _dialog;
		protected bool _dialogStopFlg;

		public void Init(PlayerData in_PlayerData, List<string> in_LoadList)
		{
			_playerData = in_PlayerData;
			_loadList = in_LoadList;

			// The right button sends the request and the left button gets no callback; the stop
			// flag is reset only after the dialog has been built.
			PlayerDialog(_playerData, null, _FriendApplyTask, "OtherFriend_0031", "Common_0005", "OtherFriend_0032", "OtherFriend_0019");
			_dialogStopFlg = false;
		}

		private void PlayerDialog(PlayerData PlayerData,
								  System.Action LeftButtonCallBack, System.Action RightButtonCallBack,
								  string TitleId, string LeftButtonId, string RightButtonId,
								  string TextId
		)
		{
			// SetButtonText takes the right button's text first, and onPushButton1 is the right
			// button, so arguments go in the reverse of the parameter order.
			_dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			_dialog.SetTitleLabel(Data.SystemText.Get(TitleId));
			_dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
			_dialog.SetButtonText(Data.SystemText.Get(RightButtonId), Data.SystemText.Get(LeftButtonId));
			_dialog.onPushButton1 = RightButtonCallBack;
			_dialog.onPushButton2 = LeftButtonCallBack;
			GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
			_dialog.OnCloseStart = () =>
			{
				RoomMatch.RoomBase.GetInstance().UpdateBackKeyEnable();
			};

			// ダイアログプレハブを生成
			GameObject obj = Instantiate<GameObject>(_dialogSetObject);
			_dialog.SetObj(obj);

			List<string> loadList = new List<string>();

			// エンブレムリソースのロード
			loadList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerData.EmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_S, false));

			// 称号リソースのロード
			loadList.AddRange(DegreeHelper.GetDegreeResourceList(PlayerData.DegreeId, DegreeHelper.DegreeType.SMALL, false));

			// 階級リソースのロード
			loadList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerData.Rank.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.RankIcon_S, false));

			// 国リソースのロード
			if (!string.IsNullOrEmpty(PlayerData.Country))
			{
				loadList.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath(PlayerData.Country, Cute.ResourcesManager.AssetLoadPathType.Country_S, false));
			}

			// リソースのダウンロード後、リソースリストにダウンロード済みとして追加
			StartCoroutine(
				Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(
					loadList,
					() => { _loadList.AddRange(loadList); }, true));

			//共有名の非表示
			PlayerData.Name = VideoHostingUtil.GetUserNameHidden(PlayerData.Name);

			// FriendDataDialog receives the shared _loadList at once; the new resource paths are
			// added to it only when the async load completes.
			obj.GetComponent<FriendDataDialog>().SetPlayerData(_loadList, PlayerData, TextId);
		}

		public void DialogDestroy()
		{
			if (_dialog != null)
			{
				_dialog.Close();
				_dialog = null;
			}
		}

		public void DialogStop()
		{
			_dialogStopFlg = true;
		}

		/// <summary>
		/// The request targets _playerData.ViewerId; automatic result-code popups are turned off,
		/// and failures are shown by _FriendApplyFailure instead.
		/// </summary>
		private void _FriendApplyTask()
		{
			FriendApplySendTask task = new FriendApplySendTask();

			task.SetParameter(_playerData.ViewerId);

			task.SkipAllCuteResultCodeCheckErrorPopup();

			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
							task,
							_FriendApplySuccess, null, _FriendApplyFailure));
		}

		private void _FriendApplySuccess(NetworkTask.ResultCode in_ResultCode)
		{
			// The result dialog replaces _dialog, so a later DialogDestroy closes it; it opens at
			// panel depth 1000.
			if (_dialogStopFlg == false)
			{
				_dialog = UIManager.GetInstance().CreateDialogClose(false, false);
				_dialog.SetTitleLabel(Data.SystemText.Get("Dia_Friend_012_Title"));
				_dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				_dialog.SetText(Data.SystemText.Get("OtherFriend_0049"), false);
				_dialog.SetPanelDepth(1000, false);
			}
		}

		private void _FriendApplyFailure(int in_ErrorNo)
		{
			if (_dialogStopFlg == false)
			{
				_dialog = Wizard.ErrorDialog.Dialog.Create(in_ErrorNo);
			}
		}
	}
}
