using System.Collections;
using UnityEngine;
using Wizard;

/// <summary>
/// The appeal badge on a shop panel of the home screen: "campaign", "ends on ..." or "new",
/// from the shop notification of the home answer.
/// </summary>
public class ShopPanelAppealItem : MonoBehaviour
{
    [SerializeField] private GameObject _appealObj;
    [SerializeField] private GameObject _campaignObj;
    [SerializeField] private GameObject _newObj;
    [SerializeField] private GameObject _timeLimitObj;
    [SerializeField] private UILabel _timeLimitLabel;

    private ShopNotification.ShopAppealInfo _info = new ShopNotification.ShopAppealInfo();
    private Coroutine _delayCoroutine;

    /// <summary>Shows the appeal: a campaign first, then a deadline, then "new".</summary>
    public void SetAppeal(ShopNotification.ShopAppealInfo info)
    {
        _info = info ?? new ShopNotification.ShopAppealInfo();
        bool isCampaign = _info.NeedsCampaignDisplay;
        bool isTimeLimit = !isCampaign && _info.RemainTime != null && _info.RemainTime.Second > 0;
        bool isNew = !isCampaign && !isTimeLimit && _info.IsNew;
        SetActive(_campaignObj, isCampaign);
        SetActive(_timeLimitObj, isTimeLimit);
        SetActive(_newObj, isNew);
        if (isTimeLimit && _timeLimitLabel != null)
        {
            _timeLimitLabel.text = Data.SystemText.Get("MyPage_0048", _info.RemainTime.EndTime.ToLocal(ConvertTime.FORMAT.TIME_DATE_LONG));
        }
    }

    /// <summary>Shows or hides the badge; it never shows when there is nothing to advertise.</summary>
    public void SetActiveAppealObj(bool isActive)
    {
        if (_delayCoroutine != null)
        {
            StopCoroutine(_delayCoroutine);
            _delayCoroutine = null;
        }
        SetActive(_appealObj != null ? _appealObj : gameObject, isActive && _info.HasAppeal);
    }

    /// <summary>Shows or hides the badge after the delay (as a panel finishes moving).</summary>
    public void DelaySetActiveAppealObj(bool isActive, float delay)
    {
        if (!gameObject.activeInHierarchy)
        {
            SetActiveAppealObj(isActive);
            return;
        }
        if (_delayCoroutine != null)
        {
            StopCoroutine(_delayCoroutine);
        }
        _delayCoroutine = StartCoroutine(DelaySetActive(isActive, delay));
    }

    private IEnumerator DelaySetActive(bool isActive, float delay)
    {
        yield return new WaitForSeconds(delay);
        _delayCoroutine = null;
        SetActiveAppealObj(isActive);
    }

    private static void SetActive(GameObject obj, bool active)
    {
        if (obj != null)
        {
            obj.SetActive(active);
        }
    }
}
