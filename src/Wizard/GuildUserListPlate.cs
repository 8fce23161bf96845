/*
 * One row in a guild member list. SetUserInfo shows the name at once and starts a coroutine that
 * clears the four icons, waits until every asset path the user needs appears in the caller's
 * shared loadedList, then sets the textures. The caller gives the left and right buttons their
 * label, handler and grey state, and SetLayout chooses whether the left one shows.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

namespace Wizard
{
  public class GuildUserListPlate : MonoBehaviour
  {
    [SerializeField]
    private UITexture _textureEmblem;

    [SerializeField]
    private UITexture _textureCountry;

    [SerializeField]
    private UITexture _textureRank;

    [SerializeField]
    private UILabel _labelMemberName;

    [SerializeField]
    private UILabel _labelTime;

    [SerializeField]
    private UITexture _textureDegree;

    [SerializeField]
    private UIButton _btnLeft;

    [SerializeField]
    private UILabel _labelLeftButton;

    [SerializeField]
    private UIButton _btnRight;

    [SerializeField]
    private UILabel _labelRightButton;

    private GuildUserInfo _userInfo;

    public void SetLayout(GuildUserListPlate.PlateLayout layout)
    {
      // ONE_BUTTON hides only the left button; the right one is shown in both layouts.
      switch (layout)
      {
        case GuildUserListPlate.PlateLayout.ONE_BUTTON:
          this._btnLeft.gameObject.SetActive(false);
          this._btnRight.gameObject.SetActive(true);
          break;
        case GuildUserListPlate.PlateLayout.TWO_BUTTON:
          this._btnLeft.gameObject.SetActive(true);
          this._btnRight.gameObject.SetActive(true);
          break;
      }
    }

    public void SetUserInfo(GuildUserInfo userInfo, List<string> loadedList)
    {
      // _userInfo is stored before the coroutine starts so the coroutine can tell whether the
      // plate is later given another user.
      this._userInfo = userInfo;
      this.StartCoroutine(this.SetUserTexture(userInfo, loadedList));
      this._labelMemberName.text = userInfo.Name;
    }

    public void SetTimeLabel(string timeText)
    {
      this._labelTime.text = timeText;
    }

    public void SetLeftButton(string labelText, Action onClick, bool isDisable = false)
    {
      // Clearing first means a reused plate calls only the latest handler; the right button works
      // the same way.
      this._btnLeft.onClick.Clear();
      this._labelLeftButton.text = labelText;
      this._btnLeft.onClick.Add(new EventDelegate(() => EventExtension.Call(onClick)));
      UIManager.SetObjectToGrey(this._btnLeft.gameObject, isDisable, new Color?(), null);
    }

    public void SetRightButton(string labelText, Action onClick, bool isDisable = false)
    {
      this._btnRight.onClick.Clear();
      this._labelRightButton.text = labelText;
      this._btnRight.onClick.Add(new EventDelegate(() => EventExtension.Call(onClick)));
      UIManager.SetObjectToGrey(this._btnRight.gameObject, isDisable, new Color?(), null);
    }

    private IEnumerator SetUserTexture(GuildUserInfo userData, List<string> loadedList)
    {
      // Cleared first so a reused plate does not show the previous user's icons while it waits.
      this._textureEmblem.mainTexture = null;
      this._textureRank.mainTexture = null;
      this._textureDegree.mainTexture = null;
      this._textureCountry.mainTexture = null;
      List<string> pathList = userData.GetUserAssetPathList();
      for (int i = 0; i < pathList.Count; i++)
      {
        // Polls once per frame and only reads loadedList; if a path never appears, the loop keeps
        // waiting.
        while (!loadedList.Contains(pathList[i]))
        {
          yield return null;
          // If SetUserInfo has rebound the plate to a different viewer meanwhile, this older
          // coroutine stops without touching the textures. The check runs only after a wait, so a
          // fully loaded user gets its textures in the same call.
          if (userData.ViewerId != this._userInfo.ViewerId)
            yield break;
        }
      }
      this._textureEmblem.mainTexture = userData.GetUserEmblemTexture();
      this._textureRank.mainTexture = userData.GetUserRankTexture();
      userData.InitializeDegreeTexture(this._textureDegree);
      this._textureCountry.mainTexture = userData.GetUserCountryTexture();
    }

    public enum PlateLayout
    {
      ONE_BUTTON,
      TWO_BUTTON,
    }
  }
}
