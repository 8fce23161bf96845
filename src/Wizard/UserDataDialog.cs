using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// A confirm dialog about one player (invite, cancel an invitation...): the player's profile
    /// with a line of explanation, a blue decide button and cancel. The caller sets the decide
    /// button's text and action on Dialog.
    /// </summary>
    public class UserDataDialog : MonoBehaviour
    {
        [SerializeField] private UITexture _textureEmblem = null;
        [SerializeField] private UITexture _textureCountry = null;
        [SerializeField] private UITexture _textureRank = null;
        [SerializeField] private UITexture _textureDegree = null;
        [SerializeField] private UILabel _labelName = null;
        [SerializeField] private UILabel _labelDiscription = null;

        public DialogBase Dialog { get; private set; }

        public static UserDataDialog Create(GameObject prefab, UserInfoBase userInfo, string title)
        {
            var userDataDialog = Object.Instantiate(prefab).GetComponent<UserDataDialog>();
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.S);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetTitleLabel(title);
            dialog.SetObj(userDataDialog.gameObject);
            userDataDialog.Dialog = dialog;
            userDataDialog.SetUserData(userInfo);
            return userDataDialog;
        }

        public void SetUserData(UserInfoBase userInfo)
        {
            _textureEmblem.mainTexture = userInfo.GetUserEmblemTexture();
            _textureRank.mainTexture = userInfo.GetUserRankTexture();
            userInfo.InitializeDegreeTexture(_textureDegree);
            _textureCountry.mainTexture = userInfo.GetUserCountryTexture();
            _labelName.text = userInfo.Name;
        }

        public void SetDiscriptionLabel(string text)
        {
            _labelDiscription.text = text;
        }
    }
}
