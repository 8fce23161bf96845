/*
 * Sets up one member plate from the gathering and the member's info: which buttons show, the
 * friend markers, and the owner or guest label. Clicks are forwarded through the public callbacks,
 * which the list assigns after Initialize.
 */
using Cute;
using System;
using UnityEngine;

namespace Wizard
{
    public class GatheringMemberPlate : UserPlateBase
    {
        [SerializeField]
        private UIButton _friendRequestButton = null;
        [SerializeField]
        private UIButton _dropOutButton = null;
        [SerializeField]
        private UIButton _kickButton = null;
        [SerializeField]
        private UILabel _ownerOrGuestLabel = null;
        [SerializeField]
        private GameObject _friendRequestSending = null;
        [SerializeField]
        private GameObject _friendIcon = null;

        public Action<GatheringUserInfo> OnClickFriendRequest;
        public Action OnClickDropOut;
        public Action<GatheringUserInfo> OnClickKick;

        public void Initialize(GatheringInfo info, GatheringUserInfo userInfo)
        {
            InitializeBase(userInfo);

            // Only a guest sees the leave button, and only on their own plate.
            _dropOutButton.gameObject.SetActive(info.Role == GatheringRule.eRole.GUEST && userInfo.IsSelf);
            // These flags are nullable; the comparison with false treats null as not a friend and
            // not sending. The two lines below treat null as false.
            _friendRequestButton.gameObject.SetActive(userInfo.IsFriend == false && !userInfo.IsSelf && userInfo.IsFriendRequestSending == false);
            _friendIcon.SetActive(userInfo.IsFriend == true);
            _friendRequestSending.SetActive(userInfo.IsFriendRequestSending == true);
            // Only the owner sees kick buttons, and sees them on every plate except their own.
            _kickButton.gameObject.SetActive(info.Role == GatheringRule.eRole.OWNER && !userInfo.IsSelf);

            // Initialize can run more than once on the same plate. Clearing first leaves one
            // listener per button, and that listener captures the current member.
            _friendRequestButton.onClick.Clear();
            _dropOutButton.onClick.Clear();
            _kickButton.onClick.Clear();

            _friendRequestButton.onClick.Add(new EventDelegate(() =>
            {
                // The callbacks are read at click time, so they can be assigned after Initialize.
                OnClickFriendRequest?.Invoke(userInfo);
            }));

            _dropOutButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickDropOut?.Invoke();
            }));

            _kickButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickKick?.Invoke(userInfo);
            }));

            SystemText systemText = Data.SystemText;
            _ownerOrGuestLabel.text = userInfo.IsOwner ?  systemText.Get("Gathering_Information_0013") : systemText.Get("Gathering_Member_0001");
        }
    }
}
