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
            base.onClose();
        }

        /// <summary>Shows the product of realIndex on the plate object (hides it when out of range).</summary>
        protected abstract void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

        /// <summary>Makes the wrap content list as long as the series' products.</summary>
        protected void SetProductCount(int count)
        {
            if (_wrapContent == null)
            {
                return;
            }
            _wrapContent.minIndex = -(count - 1);
            _wrapContent.maxIndex = 0;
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
