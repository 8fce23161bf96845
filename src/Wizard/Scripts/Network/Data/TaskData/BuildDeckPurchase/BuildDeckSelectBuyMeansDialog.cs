using System;
using Wizard.Scripts.Network.Data.TableData;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
    /// <summary>
    /// BuildDeck構成時のバリエーション購入画面
    /// </summary>
    public class BuildDeckSelectBuyMeansDialog : BaseSelectBuyMeansDialog
    {
        
        /*
        * serializeField
        */
        
        [UnityEngine.SerializeField]
        private BuildDeckProductDetail _buildDeckProductDetail; // バリエーション購入情報
        

        /*
        * public
        */

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="productInfo"></param>
        /// <param name="dialog"></param>
        /// <param name="onPushBuyCrystalBtnCallBack"></param>
        /// <param name="onPushBuyRupyBtnCallBack"></param>
        /// <param name="onPushBuyTicketBtnCallBack"></param>
        public void Init(BuildDeckProductInfo productInfo, DialogBase dialog, Action onPushBuyCrystalBtnCallBack,
            Action onPushBuyRupyBtnCallBack, Action onPushBuyTicketBtnCallBack)
        {
            // バリエーション購入情報を詰め直す                
            _buildDeckProductDetail.SetSingleProductDetail(productInfo);



            // 親クラスの初期化処理を呼ぶ
            _Init(productInfo.saleInfo, dialog, onPushBuyCrystalBtnCallBack, onPushBuyRupyBtnCallBack,
                onPushBuyTicketBtnCallBack);
        }
    }
}
