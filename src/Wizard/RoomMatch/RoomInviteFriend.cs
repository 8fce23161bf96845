using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.UIFriend;

namespace Wizard.RoomMatch
{
    /// <summary>
    /// Inviting a friend into the owner's room: the friend list in a dialog (RoomInviteDialog),
    /// the invited friend shown grayed in the empty seat until someone enters, and the cancel of
    /// the invitation. The dialogs it opens stack and close together.
    /// </summary>
    public class RoomInviteFriend : MonoBehaviour
    {
        [SerializeField] private RoomInviteDialog _inviteDialogPrefab = null;
        [SerializeField] private GameObject _grayEnemyRoot = null;
        [SerializeField] private UILabel _grayEnemyNameLabel = null;
        [SerializeField] private UITexture _grayEnemyEmblemTexture = null;
        [SerializeField] private GameObject _inviteCancelButton = null;

        private readonly List<string> _loadedList = new List<string>();

        //! The dialogs of the invitation, newest last.
        public List<DialogBase> DialogList { get; } = new List<DialogBase>();

        //! The friend invited last (ViewerId 0 when none is).
        public Friend.PlayerData InviteFriend { get; set; }

        //! Set while the friend list or the cancel is being asked for.
        public bool IsWaitingAPI { get; private set; }

        private void Awake()
        {
            UIEventListener.Get(_inviteCancelButton).onClick = go => OnClickInviteCancel();
            // No friend invited yet: the seat shows none and nothing to withdraw.
            SetGrayEnemyInfo(default(Friend.PlayerData), false);
        }

        public void OnInviteFriendButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            IsWaitingAPI = true;
            var task = new InviteGetFriendListTask();
            task.SetParameter();
            StartCoroutine(Toolbox.NetworkManager.Connect(task, code => OnReceiveFriendList(), null, code => IsWaitingAPI = false));
        }

        private void OnReceiveFriendList()
        {
            var players = new List<Friend.PlayerData>();
            var paths = new List<string>();
            foreach (UserFriend user in Data.FriendInfo.data.friendList)
            {
                var player = new Friend.PlayerData();
                player.Copy(user);
                player.isFriend = true;
                players.Add(player);
                paths.Add(Toolbox.ResourcesManager.GetAssetTypePath(player.EmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S));
            }
            StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(paths, () =>
            {
                _loadedList.AddRange(paths);
                DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
                dialog.SetTitleLabel(Data.SystemText.Get("RoomBattle_0056"));
                var inviteDialog = Instantiate(_inviteDialogPrefab.gameObject).GetComponent<RoomInviteDialog>();
                dialog.SetObj(inviteDialog.gameObject);
                dialog.OnClose = () => DialogList.Remove(dialog);
                DialogList.Add(dialog);
                inviteDialog.Init(players, _loadedList, GetComponentInParent<RoomBase>(), this, dialog);
                IsWaitingAPI = false;
            }));
        }

        /// <summary>Withdraws the invitation of the invited friend.</summary>
        public void OnClickInviteCancel()
        {
            if (InviteFriend.ViewerId == 0)
            {
                return;
            }
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
            IsWaitingAPI = true;
            var task = new InviteCancelTask();
            task.SetParameter(InviteFriend.ViewerId, PlayerStaticData.UserViewerID);
            StartCoroutine(Toolbox.NetworkManager.Connect(task, code =>
            {
                InviteFriend = default(Friend.PlayerData);
                SetGrayEnemyInfo(default(Friend.PlayerData), false);
                IsWaitingAPI = false;
            }, null, code => IsWaitingAPI = false));
        }

        public void DialogAllClose()
        {
            foreach (DialogBase dialog in new List<DialogBase>(DialogList))
            {
                if (dialog != null)
                {
                    dialog.Close();
                }
            }
            DialogList.Clear();
        }

        /// <summary>The invited friend shown grayed in the empty seat; none (ViewerId 0) clears the seat.</summary>
        public void SetGrayEnemyInfo(Friend.PlayerData player, bool isFriend)
        {
            bool isShow = player.ViewerId != 0;
            _grayEnemyRoot.SetActive(isShow);
            _inviteCancelButton.SetActive(isShow && isFriend);
            if (!isShow)
            {
                return;
            }
            _grayEnemyNameLabel.text = player.Name;
            _grayEnemyEmblemTexture.mainTexture = Toolbox.ResourcesManager.LoadObject(
                Toolbox.ResourcesManager.GetAssetTypePath(player.EmblemId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_S)) as Texture;
        }

        private void OnDestroy()
        {
            if (_loadedList.Count > 0 && Toolbox.ResourcesManager != null)
            {
                Toolbox.ResourcesManager.RemoveAssetGroup(_loadedList);
            }
        }
    }
}
