/*
 * Builds and lays out the sub-banners. CreateBannerImage copies the sub-banner list from MyPage
 * data, hides this object when the list is empty, waits for images and for the object to be
 * active, then creates one widget per banner (adding a copy of the campaign badge where NeedBadge
 * is set) and stacks them. HideAndRepositionBanner deactivates banners whose Click matches and
 * restacks the rest so no gaps remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
// using Wizard.System.WebAPI;  (no such namespace; nothing here used it)
using Wizard;

/// <summary>
/// サブバナー
/// </summary>
public class MyPageSubBanner : MyPageBannerBase
{
    // バナー間の距離
    private const int BANNER_VERTICAL_SPACING = 73;

    [SerializeField]
    private GameObject _bannerRoot;

    [SerializeField]
    private GameObject _roomCampaignBadge;

    /// <summary>
    /// Hides an banner and reposition banners.
    /// </summary>
    /// <param name="click">Click.</param>
    public void HideAndRepositionBanner(string click)
    {
        // Nothing to hide before banners exist.
        if (_bannerList == null || _bannerList.Count <= 0)
        {
            return;
        }

        // bannerオブジェクトを消す
        foreach (BannerInfo bannerInfo in _bannerList)
        {
            // Every banner with a matching Click is hidden, not just the first.
            if (bannerInfo.Click == click)
            {
                bannerInfo.BannerGameObject.SetActive(false);
            }
        }

        // バナーの位置を変更する
        RepositionBannerObject();
    }

    /// <summary>
    /// バナー作成処理
    /// </summary>
    protected override IEnumerator CreateBannerImage()
    {
        // The badge is only a template; copies are activated per banner.
        _roomCampaignBadge.SetActive(false);

        // サブバナー情報があればコピーする
        if (Data.MyPage.data._subBannerInfoList != null)
        {
            // Copied into a new list, so changes to its membership do not affect the data list.
            _bannerList = new List<BannerInfo>(Data.MyPage.data._subBannerInfoList);
        }
        if (_bannerList == null || _bannerList.Count <= 0)
        {
            this.gameObject.SetActive(false);
            yield break;
        }
        // 画像読み込み完了までwait
        yield return LoadBannerImage();
        // GameObjectがActiveになるまで待つ
        while (!this.gameObject.activeInHierarchy)
        {
            // Waits a frame at a time until the object is active in the hierarchy.
            yield return null;
        }

        for (int i = 0; i < _bannerList.Count; i++)
        {
            // Widgetを作成&設定
            GameObject bannerObj = NGUITools.AddChild(_bannerRoot, _bannerImagePrefab);
            InitializeEventHandler(bannerObj, _bannerList[i]);

            // ルームキャンペーンの表示が必要であれば追加
            if (_bannerList[i].NeedBadge)
            {
                GameObject miniCampaignImage  = NGUITools.AddChild(bannerObj, _roomCampaignBadge);
                // Each copy takes the template's local position inside its banner.
                miniCampaignImage.transform.localPosition = _roomCampaignBadge.transform.localPosition;
                miniCampaignImage.SetActive(true);
            }

            // Stored so repositioning and hiding can find the widget later.
            _bannerList[i].BannerGameObject = bannerObj;
        }

        RepositionBannerObject();
    }

    /// <summary>
    /// バナーの位置を再計算して動かす
    /// </summary>
    private void RepositionBannerObject()
    {
        int index = 0;
        foreach (BannerInfo banner in _bannerList)
        {
            GameObject bannerObj = banner.BannerGameObject;
            // Inactive banners are skipped and do not use a slot.
            if (!bannerObj.activeSelf)
            {
                continue;
            }

            // Vector3で位置を確定する
            Vector3 newPos = Vector3.zero;
            // Each visible banner sits 73 units below the previous: the third visible one is at y
            // = -146.
            newPos += Vector3.down * index * BANNER_VERTICAL_SPACING;
            bannerObj.transform.localPosition = newPos;

            // 表示しているオブジェクトの数だけインクリメントする
            index++;
        }
    }
}
