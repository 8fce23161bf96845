/*
 * Fills a sleeve detail window with a description and a row of reward items. The product overload
 * builds the description text and hands off to the list overload. That overload sets the label and
 * lets the reward view create items under either the grid or a fixed-position parent. It then
 * sizes and re-lays out the grid, and finally asks the reward view to check the special layout.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;

namespace Wizard
{
    public class CardSleeveDetailWindow : MonoBehaviour
    {
        //---------------------------------------------------------------------
        // 設定値
        //---------------------------------------------------------------------
        private const int GRID_CELL_WIDTH_BOUNDARY_COUNT = 5;
        private const int GRID_CELL_WIDTH_DEFAULT = 182;
        private const int GRID_CELL_WIDTH_5_ITEMS = 160;

        //---------------------------------------------------------------------
        // インスペクタ設定値
        //---------------------------------------------------------------------
        [SerializeField]
        private UIGrid _rewardGrid = null;
        [SerializeField]
        private GameObject _specialLayoutParent = null;
        [SerializeField]
        private UILabel _labelDescription = null;
        [SerializeField]
        private CardSleeveRewardView _cardSleeveRewardView = null;

        /// <summary>
        /// 表示の更新
        /// </summary>
        public void SetData(SleeveProductInfo productInfo, Dictionary<int, UIBase_CardManager.CardObjData> cardPool)
        {
            // Newlines are removed from the product name so it is inserted into the system text as
            // a single line.
            string description = Data.SystemText.Get("Shop_0102", productInfo.saleInfo.name.Replace("\n", ""));
            SetData(productInfo.rewardInfoList, description, cardPool);
        }
        public void SetData(List<ShopCommonRewardInfo> rewardInfoList, string description, Dictionary<int, UIBase_CardManager.CardObjData> cardPool)
        {
            _labelDescription.text = description;
            // もしスペシャルレイアウトならば親にローカルポジション指定のオブジェクトを指定
            GameObject directParentObject = _cardSleeveRewardView.IsSpecialLayout(rewardInfoList) ? _specialLayoutParent : _rewardGrid.gameObject;

            // Items must exist under the chosen parent before the grid is repositioned below, or
            // the new items would not be laid out.
            _cardSleeveRewardView.SetRewardItems(rewardInfoList, directParentObject, cardPool);

            // 横に入る要素数に合わせて間隔を調整
            if (rewardInfoList.Count >= GRID_CELL_WIDTH_BOUNDARY_COUNT)
            {
                // For example, five or more rewards get 160-wide cells, while four get 182.
                _rewardGrid.cellWidth = GRID_CELL_WIDTH_5_ITEMS;
            }
            else
            {
                _rewardGrid.cellWidth = GRID_CELL_WIDTH_DEFAULT;
            }
            // Reposition is what applies the cell width just set, and the special-layout check
            // runs only after it.
            _rewardGrid.Reposition();

            _cardSleeveRewardView.CheckSpecialLayout(directParentObject, rewardInfoList);
        }
    }
}
