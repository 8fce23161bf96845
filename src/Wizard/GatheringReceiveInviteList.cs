/*
 * Lists the gathering invitations the player has received and lets them reject one. Show fetches
 * the list from the server, and the response callback updates the parent's invite badge, the
 * footer badge and the empty-state root. UpdateInviteList then loads each inviter's user assets
 * and only afterwards builds one scroll-view plate per invite. Loaded asset paths are kept so
 * later loads skip them and OnDestroy releases them. Tapping a plate opens an info dialog whose
 * remove action leads to a confirmation, and confirming sends the reject request and finally asks
 * the parent to reopen the invite view.
 */
using UnityEngine;
using Cute;
using System.Collections.Generic;
using System.Collections;
using System.Linq;



namespace Wizard{

	public class GatheringReceiveInviteList : MonoBehaviour
	{
		[SerializeField]SimpleScrollViewUI _inviteListScrollView;
		[SerializeField]GameObject _infoDialogPrefab;
		[SerializeField]GameObject _inviteNoneRoot;

		/// <summary>
		/// Paths this component has loaded; LoadImages appends to it only after a group load
		/// finishes, and OnDestroy releases the whole list at once.
		/// </summary>
		List<string> _loadedResourceList = new List<string>();
		/// <summary>
		/// InitializePlate and the plate click handlers index into this task's InviteList, so it
		/// must be the task whose list built the scroll view.
		/// </summary>
		GatheringGetReceiveInviteTask _receiveInviteTask = null;
		GatheringEntry _parent;

		public void Show(GatheringEntry parent)
		{
			_parent = parent;

			_receiveInviteTask = new GatheringGetReceiveInviteTask();
			// The result code is ignored; the callback reads the task back from the field when the
			// response arrives.
			StartCoroutine(
				Cute.Toolbox.NetworkManager.Connect(
					_receiveInviteTask, 
					(code) => OnReceiveInfo(_receiveInviteTask),
					null,
					null,
					true,
					false,
					true,
					true
				)
			);
		}
		
		public void OnDestroy()
		{
			if(_loadedResourceList.Count > 0)
			{
				Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
				_loadedResourceList.Clear();
			}
		}		
		
		void OnReceiveInfo(GatheringGetReceiveInviteTask task)
		{
			_parent.UpdateInviteBadge(task);
			// With zero invites the empty-state root shows, and the scroll view is still created
			// with a count of zero.
			_inviteNoneRoot.SetActive(task.InviteList.Count == 0);

			UIManager.GetInstance()._Footer.UpdateArenaBadgeIcon();
			UpdateInviteList(task);
		}


		void InitializePlate( int index, GameObject plate )
		{
			var userPlate = plate.GetComponent<UserListViewPlate>();
			// The scroll view passes the plate's position in InviteList as index.
			userPlate.Initialize(_receiveInviteTask.InviteList[index].GatherintUserInfo, Data.SystemText.Get("Gathering_Menu_0002"));
			userPlate.OnAction = (userInfo) =>
			{
				// The lambda captures index, so each plate opens the invite it was built for.
				OnClickInviteGatheringInfoButton( _receiveInviteTask.InviteList[index] );
			};
		}
		
		void UpdateInviteList(GatheringGetReceiveInviteTask task)
		{
			// This loading overlay stays up until the LoadImages callback closes it, after the
			// assets have loaded.
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
			StartCoroutine(LoadImages(task, ()=>
			{
				_inviteListScrollView.CreateScrollView(task.InviteList.Count, InitializePlate);
				UIManager.GetInstance().closeInSceneCenterLoading(true, false);
			})
			);
		}
		
		IEnumerator LoadImages(GatheringGetReceiveInviteTask task, System.Action callBack = null)
		{
			var inviteList = task.InviteList;
			var pathList = new List<string>();
			
			for ( int i = 0; i < inviteList.Count; i++ )
			{
				var ownerInfo = inviteList[i].GatherintUserInfo;
				pathList.AddRange(ownerInfo.GetUserAssetPathList());
			}		
			
			// Distinct drops paths shared by several inviters and Except drops paths loaded
			// earlier: inviters with [a,b] and [b,c], where a is already loaded, give [b,c].
			var loadPathList = pathList.Distinct().Except(_loadedResourceList).ToList();
			if( loadPathList.Count > 0 )
			{
				yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadPathList));
				_loadedResourceList.AddRange(loadPathList);
			}

			// Runs even when nothing needed loading, so the scroll view is built either way.
			callBack.Call();
		}
		
		void OnClickInviteGatheringInfoButton( GatheringGetReceiveInviteTask.UserInfo userInfo )
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE, false );
			
			// Rejection is not started here; it is handed to the info dialog as its remove action.
			System.Action removeCallback = ()=>{ OnClickRejectInvite( userInfo ); };
			GatheringReceiveInfoDialog.Create( _infoDialogPrefab, userInfo.GatheringId, removeCallback );
		}
		
		void OnClickRejectInvite( GatheringGetReceiveInviteTask.UserInfo userInfo )
		{
			var dialog = (UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Gathering_Join_0005")));
			dialog.SetButtonLayout( DialogBase.ButtonLayout.RedBtn_CancelBtn );
			dialog.SetTitleLabel( Data.SystemText.Get("Gathering_Menu_0004") );
			dialog.SetButtonText( Data.SystemText.Get("Gathering_Join_0004"), null, null );
			// Only the red first button rejects; the other button closes the dialog without
			// sending anything.
			dialog.onPushButton1 = ()=>{ InviteReject( userInfo ); };
		}
		
		void InviteReject(GatheringGetReceiveInviteTask.UserInfo userInfo)
		{
			var task = new GatheringInviteRejectTask();
			task.SetParameter(userInfo.InviteId);
			StartCoroutine(
			Toolbox.NetworkManager.Connect(
				task,
				(code)=>
				{
					var dialog = UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Gathering_Join_0006"));
					// Control returns to the parent only after the player closes the notice.
					dialog.OnClose = () => { _parent.ReOpenInvite(); };
				},
				null, null, true, false, true, true
				)
			);
		}
	}
}
