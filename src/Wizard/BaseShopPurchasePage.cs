using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// A shop page that sells products by series (sleeves, build decks): the series drum roll's
    /// pictures, the selected series' title and description, the product plates of a wrap content
    /// list (filled through OnInitializeItem), and a cache of the resources of the last series
    /// shown, released when the page closes.
    /// </summary>
    public abstract class BaseShopPurchasePage : UIBase
    {
        [SerializeField] protected UIWrapContent _wrapContent;
        [SerializeField] protected UITexture _titleLogoTexture;
        [SerializeField] protected UILabel _labelSeriesDescription;

        protected List<Texture> _drumrollSeriesImageList = new List<Texture>();
        protected List<Texture> _seriesTitleImageList = new List<Texture>();
        protected List<int> _cacheSeriesIdList = new List<int>();
        protected List<int> _cacheRefCountList = new List<int>();
        protected List<string> _cacheResourceList = new List<string>();

        /// <summary>The series pictures loaded by loadSeriesImages; released when the page closes.</summary>
        protected List<string> _loadedResourceList = new List<string>();

        protected TopBar _topBar;

        public override void onFirstStart()
        {
            if (_wrapContent != null)
            {
                _wrapContent.onInitializeItem = OnInitializeItem;
            }
            base.onFirstStart();
        }

        protected override void onClose()
        {
            ReleaseCache();
            ReleaseSeriesImages();
            base.onClose();
        }

        /// <summary>Shows the product of realIndex on the plate object (hides it when out of range).</summary>
        protected abstract void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

        /// <summary>Makes the wrap content list as long as the series' products, numbered from 0 up as OnInitializeItem reads them.</summary>
        protected void SetProductCount(int count)
        {
            if (_wrapContent == null)
            {
                return;
            }
            _wrapContent.minIndex = 0;
            _wrapContent.maxIndex = count - 1;
        }

        /// <summary>
        /// Makes the page's top bar with title; its back button goes home to the shop page, as the card pack
        /// screen's does, and runs onBack there (the shop's menu).
        /// </summary>
        protected void CreateTopBar(string title, Action onBack)
        {
            var param = new UIManager.ChangeViewSceneParam { MyPageMenuIndex = MyPageMenu.SHOP_INDEX, IsCutCardMotion = true, OnFinishChangeView = () => onBack?.Invoke() };
            _topBar = UIManager.GetInstance().CreateTopBar(gameObject, title, UIManager.ViewScene.MyPage, false, param);
        }

        /// <summary>
        /// Loads the drum roll and title pictures of each series (in seriesIdList's order, a series
        /// missing from seriesDataDic keeps its place with no picture) from the pathType folder,
        /// then runs onFinish.
        /// </summary>
        protected IEnumerator loadSeriesImages(Cute.ResourcesManager.AssetLoadPathType pathType, List<int> seriesIdList, Dictionary<int, BaseSeriesData> seriesDataDic, Action onFinish = null)
        {
            Cute.ResourcesManager resources = Cute.Toolbox.ResourcesManager;
            List<string> drumrollPaths = new List<string>();
            List<string> titlePaths = new List<string>();
            foreach (int seriesId in seriesIdList)
            {
                BaseSeriesData series;
                bool exists = seriesDataDic != null && seriesDataDic.TryGetValue(seriesId, out series) && series != null;
                drumrollPaths.Add(exists ? resources.GetAssetTypePath(seriesDataDic[seriesId].DrumrollPath, pathType) : null);
                titlePaths.Add(exists ? resources.GetAssetTypePath(seriesDataDic[seriesId].TitlePath, pathType) : null);
            }
            List<string> paths = new List<string>();
            paths.AddRange(drumrollPaths.FindAll(path => path != null));
            paths.AddRange(titlePaths.FindAll(path => path != null));
            yield return StartCoroutine(resources.LoadAssetGroupAsync(paths));
            _loadedResourceList.AddRange(paths);

            _drumrollSeriesImageList = drumrollPaths.ConvertAll(path => path == null ? null : resources.LoadObject<Texture>(path));
            _seriesTitleImageList = titlePaths.ConvertAll(path => path == null ? null : resources.LoadObject<Texture>(path));
            onFinish?.Invoke();
        }

        /// <summary>
        /// Shows count product plates from the top of the list again.
        /// </summary>
        protected void ResetProductListScroll(int count)
        {
            SetProductCount(count);
            if (_wrapContent == null)
            {
                return;
            }
            UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(_wrapContent.gameObject);
            if (scrollView != null)
            {
                scrollView.ResetPosition();
            }
            _wrapContent.SortBasedOnScrollMovement();
        }

        private void ReleaseSeriesImages()
        {
            if (_loadedResourceList.Count > 0)
            {
                Cute.Toolbox.ResourcesManager.RemoveAssetGroup(new List<string>(_loadedResourceList));
            }
            _loadedResourceList.Clear();
            _drumrollSeriesImageList.Clear();
            _seriesTitleImageList.Clear();
        }

        protected void ReleaseCache()
        {
            if (_cacheResourceList.Count > 0)
            {
                Cute.Toolbox.ResourcesManager.RemoveAssetGroup(new List<string>(_cacheResourceList));
            }
            _cacheResourceList.Clear();
            _cacheSeriesIdList.Clear();
            _cacheRefCountList.Clear();
        }
    }
}
