/*
 * Manages a guild's outgoing invites. Opening the category fetches the pending invite list from
 * the server, preloads the invited users' images, and then either fills the scroll view or shows
 * the empty label. Each row can cancel its invite. Two buttons start new invites: by viewer ID
 * through an input dialog and a user search, or from the friend list, whose images load in two
 * stages. After a successful invite or cancel, the list is fetched again. `_loadedResourceList`
 * records every asset path this panel loaded; row plates read it, and `CloseCategory` releases it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using static Cute.Toolbox;
using Cute.DbContract.Data;
using Wizard.Scripts.Network.Data.TaskData.Guild;
using Wizard.ErrorDialog;

namespace Wizard
{
    using static Cute.Toolbox;
    public class GuildInvite : GuildCategoryBase
    {
        [SerializeField]
        private UIButton _btnInviteFromIdAll;
        [SerializeField]
        private UIButton _btnInviteFromFriendAll;

        [SerializeField]
        private SimpleScrollViewUI _inviteUserScrollView;
        [SerializeField]
        private UILabel _labelNoInvite;

        [SerializeField]
        private GameObject _prefabInputViewerIdDialog;
        [SerializeField]
        private GameObject _guildInviteUserDialog;
        [SerializeField]
        private GameObject _prefabInvieFriendDialog;

        private DialogBase _inviteFriendDialog;

        /// <summary>
        /// Replaced wholesale by each invite-list response, and `InitializePlate` indexes into it
        /// by scroll-view row.
        /// </summary>
        private List<GuildInviteUserListTask.InviteUserInfo> _inviteUserList = new List<GuildInviteUserListTask.InviteUserInfo>();
        private List<GuildFriendListTask.InviteFriendData> _friendList = new List<GuildFriendListTask.InviteFriendData>();

        /// <summary>
        /// Background loads for friends past the first visible rows, cleared when the friend dialog
        /// closes.
        /// </summary>
        private LoadQueue _loadQueue = new LoadQueue();
        /// <summary>
        /// Maps a queue key (the friend's index as a string) to that friend's paths, so the
        /// completion callback can record them.
        /// </summary>
        private Dictionary<string, List<string>> _loadQueueDict = new Dictionary<string, List<string>>();
        /// <summary>
        /// Paths loaded by this panel. Friend plates poll it to see when their textures are ready,
        /// and `UnloadImages` releases all of it.
        /// </summary>
        private List<string> _loadedResourceList = new List<string>();

        #region public method
        /// <summary>
        /// Buttons are wired before the fetch. `onOpenFinCallBack` reaches `UpdateInviteList`, so
        /// it runs only after the list has been drawn.
        /// </summary>
        public override void OpenCategory(Action onOpenFinCallBack)
        {
			InitButton();
			GetInviteList(onOpenFinCallBack);
        }

        public override void ReadyCloseCategory() { }

        public override void CloseCategory()
        {
            // Assets are released first, because the list of loaded paths lives on this component
            // and is lost with it.
            UnloadImages();
            GameObject guildObj = gameObject;
            Destroy(guildObj);
        }
        #endregion

        private void InitButton()
        {
            // Handlers are cleared before adding, so reopening the category does not stack
            // duplicate handlers on the buttons.
            _btnInviteFromIdAll.onClick.Clear();
            _btnInviteFromIdAll.onClick.Add(new EventDelegate(() => { OnClickInviteFromId(); }));
			_btnInviteFromFriendAll.onClick.Clear();
            _btnInviteFromFriendAll.onClick.Add(new EventDelegate(() => { OnClickInviteFromFriend(); }));
        }

        private void OnClickInviteFromId()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            ShowInputViewerIdDialog();
        }

        private void OnClickInviteFromFriend()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            GetFriendList();
        }

        private void GetInviteList(Action onFinish = null)
        {
			var task = new GuildInviteUserListTask();
			task.SetParameter();
			StartCoroutine(NetworkManager.Connect(task, (code) =>
			{
				// The response replaces the cached list and triggers a redraw, which loads only
				// images not already recorded as loaded.
				_inviteUserList = task.InviteUserInfoList;
                UpdateInviteList(onFinish);
			}));
        }

        //////////////////////////////////////////////////
        // 招待リスト更新
        //////////////////////////////////////////////////
        private void UpdateInviteList(Action onFinish = null)
        {
            // The loading indicator covers image loading and is closed in the callback on both the
            // empty and the non-empty branch.
            UIManager.GetInstance().createInSceneCenterLoading();
            StartCoroutine(LoadImages(() =>
            {
                // Example: with 3 invites the view gets 3 rows and `InitializePlate` runs for
                // each; with 0 the view is hidden and the no-invite label shown instead.
                if (_inviteUserList.Count > 0)
                {
                    _inviteUserScrollView.SetVisiable(true);
                    _inviteUserScrollView.CreateScrollView(_inviteUserList.Count, InitializePlate);
                    _labelNoInvite.gameObject.SetActive(false);
                }
                else
                {
                    _inviteUserScrollView.SetVisiable(false);
                    _labelNoInvite.gameObject.SetActive(true);
                }
                UIManager.GetInstance().closeInSceneCenterLoading();
                onFinish.Call();
            }));
        }

        private void InitializePlate(int index, GameObject plate)
        {
            GuildUserListPlate plateScript = plate.GetComponent<GuildUserListPlate>();
            // The entry is captured per row, so the cancel closure keeps this row's invite id even
            // if `_inviteUserList` is replaced later.
            GuildInviteUserListTask.InviteUserInfo userInfo = _inviteUserList[index];
            SystemText systemText = Data.SystemText;
            
            plateScript.SetLayout(GuildUserListPlate.PlateLayout.ONE_BUTTON);

            plateScript.SetRightButton(systemText.Get("Guild_List_0014"), () =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                
                DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
                dialog.SetTitleLabel(systemText.Get("Guild_List_0009"));
                dialog.SetSize(DialogBase.Size.S);
                dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
                dialog.SetText(systemText.Get("Guild_List_0015"));
                dialog.SetButtonText(systemText.Get("Guild_List_0016"));
                // Only the blue button sends the cancel request, for the invite id captured above.
                dialog.onPushButton1 = ()=> { CancelInvite(userInfo.InviteId); };   
            });
            plateScript.SetUserInfo(userInfo.UserData, _loadedResourceList);
            plateScript.SetTimeLabel(systemText.Get("Guild_Invite_List_0013", userInfo.InviteTimeText));
        }

        private void CancelInvite(int inviteId)
        {
            var task = new GuildCancelInviteTask();
            task.SetParameter(inviteId);
            // Generic result-code popups are suppressed, so `OnErrorCancelInviteTask` decides what
            // the user sees.
            task.SkipAllCuteResultCodeCheckErrorPopup();
            StartCoroutine(
                NetworkManager.Connect(task,
                OnSuccessCancelInviteTask,
                null,
                OnErrorCancelInviteTask));
        }

        private void OnSuccessCancelInviteTask(NetworkTask.ResultCode code)
        {
            // Used for a real success and for the error id routed here below. It confirms, then
            // refetches the list so the cancelled row disappears.
            UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_List_0017"));
            GetInviteList();
        }

        private void OnErrorCancelInviteTask(int errorId)
        {
            if (errorId == 4475)
            {
                // 既にキャンセルされていたようなのでキャンセルが成功したという扱いにする
                OnSuccessCancelInviteTask(NetworkTask.ResultCode.Success);
                return;
            }
            // Any other error id gets the standard error dialog for that id.
            ErrorDialog.Dialog.Create(errorId);
        }
        //////////////////////////////////////////////////
        // リソースの管理
        //////////////////////////////////////////////////
        private IEnumerator LoadImages(Action callBack = null)
        {
			List<string> assetPathList = new List<string>();
            for (int i = 0; i < _inviteUserList.Count; i++)
            {
				GuildUserInfo userInfo = _inviteUserList[i].UserData;
				assetPathList.AddRange(userInfo.GetUserAssetPathList());
            }
			// Example: users need [a,b] and [b,c], and a is already loaded. `Distinct` gives
			// [a,b,c] and `Except` leaves [b,c]. Only those are loaded and appended, so a refresh
			// never reloads or double-records a path.
			List<string> loadPathList = assetPathList.Distinct().Except(_loadedResourceList).ToList();
			if (loadPathList.Count > 0)
			{
				yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadPathList));
				_loadedResourceList.AddRange(loadPathList);
			}
			// The callback runs even when nothing needed loading, so the list is always drawn.
			callBack.Call();
        }

        private void UnloadImages()
        {
            if (_loadedResourceList.Count > 0)
            {
                // The whole group goes in one call and the list is cleared, so a second call does
                // nothing.
                ResourcesManager.RemoveAssetGroup(_loadedResourceList);
                _loadedResourceList.Clear();
            }
        }

        //////////////////////////////////////////////////
        // IDから検索する部分
        //////////////////////////////////////////////////

        private void ShowInputViewerIdDialog()
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(Data.SystemText.Get("Guild_List_0002"));
            dialog.SetSize(DialogBase.Size.S);

            GameObject dialogObj = Instantiate(_prefabInputViewerIdDialog);
            GuildInputViewerIdDialog inputDialog = dialogObj.GetComponent<GuildInputViewerIdDialog>();
            // The content component receives the dialog before it is attached with `SetObj`.
            inputDialog.InitializeDialog(dialog);
            dialog.SetObj(dialogObj);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(Data.SystemText.Get("Guild_List_0005"));
            // The entered ID is read when the blue button is pressed, not when the dialog opens.
            dialog.onPushButton1 = () => { FindViewerIdUser(inputDialog.InputValue); };
        }

        private void FindViewerIdUser(int search_viewer_id)
        {
            FriendUserSearchTask task = new FriendUserSearchTask();
            task.SetParameter(search_viewer_id);
            StartCoroutine(NetworkManager.Connect(task, code =>
            {
                // The result is read from the shared `Data.SearchUserInfo` store rather than from
                // the task, then converted into the `GuildUserInfo` the invite dialog expects.
                UserFriend content = Data.SearchUserInfo.data.user;
                GuildUserInfo userInfo = new GuildUserInfo(content.viewerId, content.name, content.emblemId,
                                        content.countryCode, content.rank, content.degreeId, content.IsFriend);
                // The invite dialog component is added under this panel. It destroys its own
                // GameObject when its dialog closes.
                GameObject dialogObj = NGUITools.AddChild(gameObject, _guildInviteUserDialog);
                GuildInviteUserDialog script = dialogObj.GetComponent<GuildInviteUserDialog>();
                script.Create(userInfo, (resultCode) =>
                {
                    // A successful invite confirms, then refetches the list so the new invite
                    // appears.
                    UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_List_0012"));
                    GetInviteList();
                });
            }));

        }

        //////////////////////////////////////////////////
        // フレンドリストから検索する部分
        //////////////////////////////////////////////////
        private void GetFriendList()
        {
            var task = new GuildFriendListTask();
            StartCoroutine(NetworkManager.Connect(task, code =>
            {
                _friendList = task._inviteFriendList;

                UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
                // The friend dialog opens only after the first batch of images loads. Later rows
                // keep loading through `_loadQueue`.
                StartCoroutine(LoadFriendUserImages(() =>
                {
                    ShowInviteFriendDialog();
                    UIManager.GetInstance().closeInSceneCenterLoading();
                }));
            }));
        }

        private IEnumerator LoadFriendUserImages(Action callBack = null)
        {
            // `loadPathList` collects the loads done now. `loadedResourcePathList` tracks paths
            // already assigned in this pass, so an asset shared by two friends is loaded once.
            List<string> loadPathList = new List<string>();
            List<string> loadedResourcePathList = new List<string>();
            // Cleared on every call, so reopening the dialog does not fail on duplicate keys in
            // `Dictionary.Add`.
            _loadQueueDict.Clear();
            for (int i = 0;i<_friendList.Count;++i)
            {
                // Example: friends 0 and 1 both need emblem e. Friend 0's list keeps e, while
                // friend 1's excludes it, along with anything this panel already loaded.
                List<string> resourcePathList = _friendList[i].UserInfo.GetUserAssetPathList().Except(loadedResourcePathList).Except(_loadedResourceList).ToList();
                // The split uses the invite scroll view's `ScrollObjectNum`. Example: with 6 and
                // 10 friends, friends 0–5 load now and 6–9 are queued under keys "6" to "9".
                if (i < _inviteUserScrollView.ScrollObjectNum)
                {
                    loadPathList.AddRange(resourcePathList);
                }
                else
                {
                    string key = i.ToString();
                    _loadQueueDict.Add(key, resourcePathList);
                    LoadQueue.Callback callback = (id) =>
                    {
                        // When a queued load finishes, its paths are recorded in the shared list.
                        // This lets waiting plates show textures and makes `UnloadImages` release
                        // them too.
                        _loadedResourceList.AddRange(_loadQueueDict[id]);
                    };
                    _loadQueue.AddToLast(key, resourcePathList, null, callback);
                }
                loadedResourcePathList.AddRange(resourcePathList);
            }
            if (loadPathList.Count > 0)
            {
                yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadPathList));
                _loadedResourceList.AddRange(loadPathList);
            }
            // The queue starts only after the eager batch, and the dialog opens right after it
            // starts, without waiting for it.
            _loadQueue.StartLoad();
            callBack.Call();
        }

        private void ShowInviteFriendDialog()
        {
            if(_friendList.Count>0)
            {
                DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
                dialog.SetSize(DialogBase.Size.M);
                dialog.SetTitleLabel(Data.SystemText.Get("Guild_List_0006"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
                GameObject dialogObj = Instantiate(_prefabInvieFriendDialog);
                dialog.SetObj(dialogObj);
                SimpleScrollViewUI scrollView = dialogObj.GetComponent<SimpleScrollViewUI>();
                scrollView.CreateScrollView(_friendList.Count, InitializeInviteFriendPlate);
                // Kept so the row invite callbacks can close this dialog.
                _inviteFriendDialog = dialog;
                // Closing the dialog stops the pending background loads.
                dialog.OnCloseStart = () => {StartCoroutine(CloseInviteFriendDialog()); };
            }
            else
            {
                DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
                dialog.SetSize(DialogBase.Size.S);
                dialog.SetTitleLabel(Data.SystemText.Get("Guild_List_0009"));
                dialog.SetText(Data.SystemText.Get("Guild_List_0008"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
            }
        }

        private void InitializeInviteFriendPlate(int index, GameObject plate)
        {
            GuildInviteFriendPlate plateScript = plate.GetComponent<GuildInviteFriendPlate>();
            plateScript.SetFriendData(_friendList[index], _loadedResourceList, ()=>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                GameObject dialogObj = NGUITools.AddChild(gameObject, _guildInviteUserDialog);
                GuildInviteUserDialog script = dialogObj.GetComponent<GuildInviteUserDialog>();
                // `_friendList[index]` is looked up at click time, not when the row is built.
                script.Create(_friendList[index].UserInfo, (resultCode) =>
                {
                    // The friend dialog is closed on both success and error of the invite.
                    _inviteFriendDialog.Close();
                    UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_List_0012"));
                    GetInviteList();
                },
                (errorId) => {
                    _inviteFriendDialog.Close();
                });
            });
            // Every row but the last gets an underline. Example: with 4 friends, rows 0–2.
            plateScript.SetUnderLine(index < _friendList.Count - 1);
        }

        private IEnumerator CloseInviteFriendDialog()
        {
            UIManager.GetInstance().createInSceneCenterLoading();
            // `Clear` may finish over several frames, so the loading indicator stays up until
            // `IsClearing` turns false, checked once per frame.
            _loadQueue.Clear();
            while (_loadQueue.IsClearing)
            {
                yield return null;
            }
            UIManager.GetInstance().closeInSceneCenterLoading();
        }
    }
}
