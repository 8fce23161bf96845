/*
 * Shows a confirmation dialog for inviting one user. The dialog's content is filled from that
 * user's images once they load, and the invite request goes out when the blue button is pressed.
 * Results go back to the caller's success and error callbacks. The component owns the loaded
 * assets: when the dialog closes, it waits for loading to finish, releases them, then destroys its
 * own GameObject. Its coroutines run on the `UIManager`, so they are not tied to this component's
 * lifetime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard.Scripts.Network.Data.TaskData.Guild;
using static Cute.Toolbox;

namespace Wizard
{
    using static Cute.Toolbox;
    public class GuildInviteUserDialog : MonoBehaviour
    {
        [SerializeField]
        private GameObject _guildUserDataDialog;

        private const int DEPTH_USER_DATA_DIALOG = 29;

        private List<string> _loadedResourceList = new List<string>();
        /// <summary>
        /// Set by the load-completion callback. `UnloadImages` waits on it so assets are never
        /// released while still loading.
        /// </summary>
        private bool _isFinishLoadResource;

        public DialogBase Create(GuildUserInfo userInfo, Action<NetworkTask.ResultCode> OnSuccessInviteCallback, Action<int> OnErrorInviteCallback = null, bool isSkipErrorPopup = false)
        {
            return ShowInviteUserDialog(userInfo, OnSuccessInviteCallback, OnErrorInviteCallback, isSkipErrorPopup);
        }

        private DialogBase ShowInviteUserDialog(GuildUserInfo userInfo, Action<NetworkTask.ResultCode> OnSuccessInviteCallback, Action<int> OnErrorInviteCallback, bool isSkipErrorPopup)
        {
            UIManager uiManager = UIManager.GetInstance();
            DialogBase dialog = uiManager.CreateDialogClose();
            dialog.SetTitleLabel(Data.SystemText.Get("Guild_List_0009"));
            dialog.SetSize(DialogBase.Size.S);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetPanelDepth(DEPTH_USER_DATA_DIALOG);
            dialog.SetButtonText(Data.SystemText.Get("Guild_List_0011"));

            dialog.onPushButton1 = () => 
            {
                // The viewer id comes from the `userInfo` captured when the dialog was created.
                InviteUser(userInfo.ViewerId, OnSuccessInviteCallback, OnErrorInviteCallback, isSkipErrorPopup);
            };

            GameObject userDataObj = Instantiate(_guildUserDataDialog);
            dialog.SetObj(userDataObj);

            uiManager.StartCoroutine(LoadUserImage(userInfo, () =>
            {
                // This is Unity's overloaded null check. If the content was destroyed with the
                // dialog before loading finished, filling it is skipped.
                if (userDataObj != null)
                {
                    GuildUserDataDialog dataDialog = userDataObj.GetComponent<GuildUserDataDialog>();
                    dataDialog.SetUserData(userInfo);
                    dataDialog.SetDiscriptionLabel(Data.SystemText.Get("Guild_List_0010"));
                }
            }));
            dialog.OnClose += () =>
            {
                uiManager.StartCoroutine(UnloadImages(()=> 
                {
                    // The component may already be gone, so its GameObject is destroyed only if it
                    // still exists.
                    if(this != null)
                    {
                        Destroy(gameObject);
                    }
                }));
            };
            return dialog;
        }

        private IEnumerator LoadUserImage(GuildUserInfo userData, Action callBack)
        {
			// Reset on each load and set to true only by `LoadAssetGroupAsync`'s completion
			// callback.
			_isFinishLoadResource = false;
			List<string> resourcePathList = userData.GetUserAssetPathList();

			yield return UIManager.GetInstance().StartCoroutine(ResourcesManager.LoadAssetGroupAsync(resourcePathList, () =>
			{
				_isFinishLoadResource = true;
			}));
			// Paths are recorded after the load, so `UnloadImages` removes exactly this group.
			_loadedResourceList.AddRange(resourcePathList);
			callBack.Call();
        }

        private IEnumerator UnloadImages(Action callBack)
        {
            while (!_isFinishLoadResource)
            {
                yield return null;
            }

            ResourcesManager.RemoveAssetGroup(_loadedResourceList);
            _loadedResourceList.Clear();
            callBack.Call();
        }

        private void InviteUser(int viewerId, Action<NetworkTask.ResultCode> OnSuccessInvite, Action<int> OnErrorInvite, bool isSkipErrorPopup)
        {
			var task = new GuildInviteTask();
			task.SetParameter(viewerId);
            if (isSkipErrorPopup)
            {
                // Generic result-code popups are suppressed, leaving error handling to the
                // caller's callback.
                task.SkipAllCuteResultCodeCheckErrorPopup();
            }
			UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(task, OnSuccessInvite, null, OnErrorInvite));
        }
    }
}
