using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// A row that shows a player: name, emblem, rank, country and degree. The plates of the lists
    /// (gathering members, rankings) add their buttons on top of it.
    /// </summary>
    public class UserPlateBase : MonoBehaviour
    {
        [SerializeField]
        protected UILabel _nameLabel = null;
        [SerializeField]
        protected UITexture _emblemTexture = null;
        [SerializeField]
        protected UITexture _rankTexture = null;
        [SerializeField]
        protected UITexture _countryTexture = null;
        [SerializeField]
        protected UITexture _degreeTexture = null;

        public UserInfoBase UserInfo { get; private set; }

        protected void InitializeBase(UserInfoBase userInfo)
        {
            UserInfo = userInfo;
            _nameLabel.text = userInfo.Name;
            _emblemTexture.mainTexture = userInfo.GetUserEmblemTexture();
            _rankTexture.mainTexture = userInfo.GetUserRankTexture();
            _countryTexture.mainTexture = userInfo.GetUserCountryTexture();
            userInfo.InitializeDegreeTexture(_degreeTexture);
        }

        //! The plate with the player only, as the confirm dialogs show it.
        public void InitializeSimplePlate(UserInfoBase userInfo)
        {
            InitializeBase(userInfo);
        }
    }
}
