using System;

namespace Wizard
{
    /// <summary>
    /// A row of a user list: the player (name, emblem, rank, country, degree) and one action
    /// button whose click hands the row's player to OnAction.
    /// </summary>
    public class UserListViewPlate : UserPlateBase
    {
        [UnityEngine.SerializeField]
        private UIButton _actionButton = null;

        [UnityEngine.SerializeField]
        private UILabel _actionButtonLabel = null;

        public Action<UserInfoBase> OnAction { get; set; }

        public void Initialize(UserInfoBase userInfo, string buttonText)
        {
            InitializeBase(userInfo);
            _actionButtonLabel.text = buttonText;
            _actionButton.onClick.Clear();
            _actionButton.onClick.Add(new EventDelegate(() => OnAction?.Invoke(UserInfo)));
            SetButtonVisible(true);
        }

        public void SetButtonVisible(bool isVisible)
        {
            _actionButton.gameObject.SetActive(isVisible);
        }
    }
}
