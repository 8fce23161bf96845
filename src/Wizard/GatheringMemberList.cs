/*
 * Shows the member list of the joined gathering. Show requests the player's own gathering info.
 * OnReceiveInfo stores it, sets the member count and the empty marker, and UpdateMemberList loads
 * member images before building the scroll view. Each plate's callbacks are wired back to this
 * list, which opens the friend-request, kick and leave dialogs and sends the matching requests.
 * Loaded asset paths are kept in _loadedResourceList, so later loads skip them and OnDestroy
 * releases them.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
    public class GatheringMemberList : MonoBehaviour
    {
        [SerializeField]
        private SimpleScrollViewUI _memberListScrollView = null;
        [SerializeField]
        private GameObject _userDataDialog = null;
        [SerializeField]
        private GameObject _kickConfirmPrefab = null;
        [SerializeField]
        private UILabel _memberCount = null;
        [SerializeField]
        private GameObject _memberNoneObject = null;

        private GatheringJoining _parent;
        /// <summary>
        /// Last self-info response. InitializePlate reads its member list by index, so it is set
        /// before the scroll view is built.
        /// </summary>
        private GatheringGetSelfInfoTask _task;

        /// <summary>
        /// Asset paths loaded by this list and not yet released.
        /// </summary>
        private List<string> _loadedResourceList = new List<string>();

        public void Show(GatheringJoining parent)
        {
            _parent = parent;
            GatheringGetSelfInfoTask task = new GatheringGetSelfInfoTask(true);
            // The count label and the empty marker stay hidden until the response arrives.
            _memberCount.gameObject.SetActive(false);
            _memberNoneObject.SetActive(false);
            UIManager
                .GetInstance()
                .StartCoroutine(
                    NetworkManager.Connect(
                        task,
                        code =>
                        {
                            _memberCount.gameObject.SetActive(true);
                            OnReceiveInfo(task);
                        },
                        suppressRetry: true
                    )
                );
        }

        /// <summary>
        /// Releases every asset group this list recorded as loaded.
        /// </summary>
        public void OnDestroy()
        {
            if (_loadedResourceList.Count > 0)
            {
                ResourcesManager.RemoveAssetGroup(_loadedResourceList);
                _loadedResourceList.Clear();
            }
        }

        private void OnReceiveInfo(GatheringGetSelfInfoTask task)
        {
            // Lets the parent react if the gathering's status has changed. The list is still
            // filled afterwards.
            _parent.CheckChangeStatus(task.Info);
            _task = task;
            UpdateMemberList(task);
            var info = task.Info;
            // Fills the format text with the current and maximum member counts, for example 3 and
            // 10 when the rule allows ten members.
            _memberCount.text = Data.SystemText.Get("Guild_0005", new string[] { info.CurrentMemberCount.ToString(), info.Rule.MaxMember.ToString() });
            _memberNoneObject.SetActive(info.CurrentMemberCount == 0);
        }

        private void UpdateMemberList(GatheringGetSelfInfoTask task)
        {
            // A loading indicator covers the scene while member images load.
            UIManager.GetInstance().createInSceneCenterLoading();
            UIManager.GetInstance().StartCoroutine(LoadImages(task, () =>
            {
                // The coroutine runs on UIManager, so this list may be destroyed during the load.
                // The scroll view is built only if the list still exists, but the loading
                // indicator is closed in both cases.
                if (this != null)
                {
                    _memberListScrollView.CreateScrollView(task.Info.MemberList.Count, InitializePlate);
                }
                UIManager.GetInstance().closeInSceneCenterLoading();
            }));
        }

        private IEnumerator LoadImages(GatheringGetSelfInfoTask task, Action callBack = null)
        {
            var memberList = task.Info.MemberList;
            List<string> pathList = new List<string>();
            for (int i = 0; i < memberList.Count; i++)
            {
                GatheringUserInfo userData = memberList[i];
                pathList.AddRange(userData.GetUserAssetPathList());
            }
            // A path shared by several members is loaded once, and paths loaded earlier are
            // skipped. For example, members needing {a,b} and {b,c}, with a already loaded, give
            // {b,c}.
            var loadPathList = pathList.Distinct().Except(_loadedResourceList).ToList();
            if (loadPathList.Count > 0)
            {
                yield return UIManager.GetInstance().StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadPathList, loadingDialog: true));
                // Recorded only after the load finishes, so OnDestroy releases only groups that
                // were loaded; a list destroyed during the load releases them here.
                if (this == null)
                {
                    ResourcesManager.RemoveAssetGroup(loadPathList);
                }
                else
                {
                    _loadedResourceList.AddRange(loadPathList);
                }
            }
            // The callback also runs when nothing needed loading.
            callBack?.Invoke();
        }

        private void InitializePlate(int index, GameObject plate)
        {
            GatheringMemberPlate memberPlate = plate.GetComponent<GatheringMemberPlate>();
            // The scroll view's index maps straight into the member list, whose count was passed
            // to CreateScrollView.
            memberPlate.Initialize(_task.Info, _task.Info.MemberList[index]);
            memberPlate.OnClickFriendRequest = OnClickFriendRequest;
            memberPlate.OnClickKick = OnClickKickButton;
            memberPlate.OnClickDropOut = OnClickDropOutButton;
        }

        /// <summary>
        /// Shared dialog for a member action. It shows the member's data and a description, and its
        /// blue decision button runs onDecide.
        /// </summary>
        private DialogBase CreateMemberActionDialog(
            GatheringUserInfo member,
            string title,
            string discription,
            string decideText,
            Action onDecide
        )
        {
            GuildUserDataDialog userDataDialog =
                UnityEngine
                    .Object
                    .Instantiate(_userDataDialog)
                    .GetComponent<GuildUserDataDialog>();
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.S);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetTitleLabel(title);
            dialog.SetObj(userDataDialog.gameObject);
            userDataDialog.SetUserData(member);
            userDataDialog.SetDiscriptionLabel(discription);
            dialog.SetButtonText(decideText, null, null);
            dialog.onPushButton1 = () => onDecide();
            return dialog;
        }

        private void OnClickFriendRequest(GatheringUserInfo member)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Confirming sends a friend request for this member's viewer id.
            Action onDecide = () => ApplyFriend(member.ViewerId);
            SystemText systemText = Data.SystemText;
            var title = systemText.Get("Guild_Profile_0014");
            var discription = systemText.Get("Guild_Profile_0015");
            var decide = systemText.Get("OtherFriend_0032");
            CreateMemberActionDialog(member, title, discription, decide, onDecide);
        }

        private void OnClickKickButton(GatheringUserInfo member)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // The kick confirmation passes its "eternal" toggle through to Kick.
            Action<bool> onKickDecide = new Action<bool>((kickEternal) => Kick(member, kickEternal));
            GatheringKickConfirm.Create(_kickConfirmPrefab, member, onKickDecide);
        }

        private void Kick(GatheringUserInfo member, bool kickEternal)
        {
            var task = new GatheringKickTask();
            // The viewer id is sent as a string together with the eternal flag.
            task.SetParameter(member.ViewerId.ToString(), kickEternal);
            StartCoroutine(
                NetworkManager.Connect(
                    task,
                    errorCode => OnKickSuccess(),
                    suppressRetry: true
                )
            );
        }

        private void OnKickSuccess()
        {
            // The category is reloaded only once the confirmation dialog starts closing.
            UIManager
                .GetInstance()
                .CreateConfirmationDialog(Data.SystemText.Get("Gathering_Member_0006"))
                .OnCloseStart = () => _parent.ReOpenCurrentCategory();
        }

        private void OnClickDropOutButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            SystemText systemText = Data.SystemText;
            var title = systemText.Get("Gathering_Member_0011");
            var discription = systemText.Get("Gathering_Member_0008");
            var decide = systemText.Get("Gathering_Member_0009");
            // Built from a confirmation dialog, then given a red decision button, its own button
            // text and a title.
            DialogBase dialog = UIManager.GetInstance().CreateConfirmationDialog(discription);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
            dialog.SetButtonText(decide, null, null);
            dialog.SetTitleLabel(title);
            dialog.onPushButton1 = () => DropOut();
        }

        private void DropOut()
        {
            var task = new GatheringLeaveTask();
            StartCoroutine(
                NetworkManager.Connect(
                    task,
                    code =>
                    {
                        // Once the leave request completes, closing the confirmation returns to
                        // the my-page screen.
                        var discription = Data.SystemText.Get("Gathering_Member_0010");
                        UIManager
                            .GetInstance()
                            .CreateConfirmationDialog(discription).OnCloseStart = () => Gathering.BackToMyPageForDrop();
                    },
                    suppressRetry: true
                )
            );
        }

        private void ApplyFriend(int viewerId)
        {
            var task = new FriendApplySendTask();
            task.SetParameter(viewerId);
            StartCoroutine(
                NetworkManager.Connect(
                    task,
                    OnSuccessApplyFriend,
                    suppressRetry: true
                )
            );
        }

        /// <summary>
        /// Unlike after a kick, the category is reloaded at once rather than when the dialog
        /// closes.
        /// </summary>
        private void OnSuccessApplyFriend(NetworkTask.ResultCode code)
        {
            UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_Profile_0016"));
            _parent.ReOpenCurrentCategory();
        }
    }
}
