/*
 * Sets one friend row in the invite list, showing a marker when the friend already belongs to a
 * gathering or has already been invited.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
    public class GatheringFriendInviteListPlate : MonoBehaviour
    {
        [SerializeField]
        private GameObject _alreadyAddGathering;

        [SerializeField]
        private GameObject _alreadyInvited;

        [SerializeField]
        private UserListViewPlate _friendListPlate;

        public void Initialize(GatheringFriendListTask.InviteFriendData inviteData)
        {
            // 既にギャザリングに入っている場合は投げない
            _alreadyAddGathering.SetActive(inviteData.IsJoinGathering);
            // The invite button shows only when neither marker is shown.
            _friendListPlate.SetButtonVisible(!inviteData.IsJoinGathering && !inviteData.IsInvited);
            _alreadyInvited.SetActive(inviteData.IsInvited);
        }
	}
}
