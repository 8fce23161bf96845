/*
 * Fills a user-detail panel from any UserInfoBase. SetUserData assigns the emblem, rank and
 * country textures and the name, and the user object itself sets up the degree texture. The
 * description text is set separately through SetDiscriptionLabel.
 */
using UnityEngine;
using Wizard;

namespace Wizard
{
  public class GuildUserDataDialog : MonoBehaviour
  {
    [SerializeField]
    private UITexture _textureEmblem;

    [SerializeField]
    private UITexture _textureCountry;

    [SerializeField]
    private UITexture _textureRank;

    [SerializeField]
    private UITexture _textureDegree;

    [SerializeField]
    private UILabel _labelName;

    [SerializeField]
    private UILabel _labelDiscription;

    public void SetUserData(UserInfoBase userInfo)
    {
      this._textureEmblem.mainTexture = userInfo.GetUserEmblemTexture();
      this._textureRank.mainTexture = userInfo.GetUserRankTexture();
      userInfo.InitializeDegreeTexture(this._textureDegree);
      this._textureCountry.mainTexture = userInfo.GetUserCountryTexture();
      this._labelName.text = userInfo.Name;
    }

    public void SetDiscriptionLabel(string text)
    {
      this._labelDiscription.text = text;
    }
  }
}
