/*
 * Animates the home page's secondary buttons sliding in and fading in, and refreshes
 * friend-related state. _Init runs once: it takes the enabled buttons from MyPageOtherButtons and
 * records each one's resting local position. FadeInOtherBtns moves each button 100 units left of
 * that position and tweens it back with a small per-button delay. OnMyPageInfoReceive greys the
 * friend button during friend maintenance and updates the friend request badge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Wizard;

public class MyPageOtherButtonMove : MonoBehaviour
{

    [SerializeField]
    private MyPageOtherButtons _myPageOtherBtns;

    //アプリ起動時の演出セット
    private List<UIButton> _otherBtns = new List<UIButton>();
    /// <summary>
    /// Resting positions, parallel by index to _otherBtns.
    /// </summary>
    private IList<Vector3> OtherBtnPosList = new List<Vector3>();

    private bool _isInit;

    void Start()
    {
        _Init();
    }

    public void FadeInOtherBtns()
    {
        if (!_isInit)
        {
            _Init();
        }

        //メンテナンス更新
        UpdateMaintenance();

        for (int i = 0; i < _otherBtns.Count; i++)
        {
            _otherBtns[i].gameObject.SetActive(true);
            // Button 2, for instance, starts 100 units left and begins moving and fading after
            // 2*0.02+0.01 = 0.05 s.
            _otherBtns[i].transform.localPosition = OtherBtnPosList[i] + Vector3.left * 100;
            iTween.Stop(_otherBtns[i].gameObject);
            iTween.MoveTo(_otherBtns[i].gameObject, iTween.Hash(
                    "position", OtherBtnPosList[i],
                    "time", 0.3f,
                    "delay", (float)i * 0.02f + 0.01f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeOutExpo
                ));
            // A zero-length tween first sets alpha to 0, so the 0.2 s fade starts from invisible.
            TweenAlpha.Begin(_otherBtns[i].gameObject, 0.0f, 0.0f);
            TweenAlpha tw = TweenAlpha.Begin(_otherBtns[i].gameObject, 0.2f, 1);
            tw.delay = (float)i * 0.02f + 0.01f;

            GameObject targetObject = _otherBtns[i].gameObject;
            tw.onFinished.Add(
                new EventDelegate(
                      () =>
                      {
                          targetObject.GetComponent<UIButton>().defaultColor = Color.white;
                      }
                )
            );
        }

        // Sets the friend button's default, disabled and sprite alpha to 0 after the loop.
        SetMaintenanceButtonAlpha(_myPageOtherBtns.FriendButton, 0f);
    }

    private void UpdateMaintenance()
    {
        bool isMaintenance = Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.FRIEND_MAINTENANCE);
        UIManager.SetObjectToGrey(_myPageOtherBtns.FriendButton.gameObject, isMaintenance);
    }

    /// <summary>
    /// Only alpha changes; the RGB channels are kept.
    /// </summary>
    private void SetMaintenanceButtonAlpha(UIButton button, float alpha)
    {
        Color defaultColor = button.defaultColor;
        defaultColor.a = alpha;
        button.defaultColor = defaultColor;

        Color disabledColor = button.disabledColor;
        disabledColor.a = alpha;
        button.disabledColor = disabledColor;

        UISprite sprite = button.GetComponent<UISprite>();
        Color spriteColor = sprite.color;
        spriteColor.a = alpha;
        sprite.color = spriteColor;
    }

    private void _Init()
    {
        if (_isInit)
        {
            return;
        }

        // Without MyPageOtherButtons, the list stays empty but _isInit is still set, so fades do
        // nothing.
        if (_myPageOtherBtns != null)
        {
            _myPageOtherBtns.Init();
            _otherBtns = _myPageOtherBtns._enableOtherButtons;
            for (int i = 0; i < _otherBtns.Count; i++)
            {
                OtherBtnPosList.Add(_otherBtns[i].transform.localPosition);
            }
        }
        _isInit = true;
    }

    #region Event Handle

    public void OnMyPageInfoReceive()
    {
        UpdateMaintenance();
        UpdateFriendBadge();
    }

    private void UpdateFriendBadge()
    {
        int friendApplyCount = Data.MyPageNotifications.data.ReceiveFriendApplyCount;
        bool bisNewBadgeActive = (friendApplyCount > 0);
        UILabel friendBadgeLabel = _myPageOtherBtns.FriendBadgeLabel;
        friendBadgeLabel.gameObject.SetActive(bisNewBadgeActive);

        if(bisNewBadgeActive)
        {
            // Counts above 99 show as "99+", e.g. 150, and the badge is hidden at zero.
            if(friendApplyCount > 99)
            {
                friendBadgeLabel.text = 99.ToString() + "+";
            }
            else
            {
                friendBadgeLabel.text = friendApplyCount.ToString();
            }
        }
    }

    #endregion

}
