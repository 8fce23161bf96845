/*
 * Sends the purchase-completion request for a store purchase and applies the server's reply to the
 * client. SetParameter fills the payload from the store's SKU data and the purchase's order id.
 * Parse first takes its result code from base.Parse; on success it branches on whether this is the
 * first time the order is handled and whether the product is a Google reward. It then shows the
 * result UI and sends tracking, records the last-purchase count and id, and rewrites the cached
 * crystal counts. Any exception inside that handling is logged and swallowed, so the success code
 * is still returned.
 */
using System;
using static Cute.Toolbox;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// 支払い完了処理
	/// </summary>
	public class PaymentFinishTask : NetworkTask
	{
		/// <summary>
		/// Picks the API path that Url appends to the application server URL.
		/// </summary>
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentFinish;
		public override string Url { get { return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList [apiType]); } }

        /// <summary>
        /// Request body with a nested payment object; SetParameter fills only currency_code, price
        /// and order_id, so agegroup stays 0 and the other strings stay empty.
        /// </summary>
        public class PaymentFinishParams : PostParams
        {
            public class Payment
            {
                public int agegroup = 0;
                public string signature = "";
                public string original_receipt = "";
                public string currency_code = "";
                public string country_code = "";
                public string price = "";
                public string order_id = "";
            }
            public Payment payment = new Payment ();
        }

        /// <summary>
        /// 送信パラメータのセット
        /// </summary>
        public void SetParameter(PaymentPurchase purchase, PaymentSkuInfo skuInfo)
        {
            // skuInfoチェック
            if (skuInfo == null || String.IsNullOrEmpty(skuInfo.price) || String.IsNullOrEmpty(skuInfo.currencyCode))
            {
                // A missing SKU, price or currency code only logs and returns, so Params is left
                // as it was and nothing is built for this purchase.
                Wizard.LocalLog.AccumulateTraceLog("Failed to get skuinfo from StoreAPI(必要なアイテム情報をStoreAPIから取得できていません：skuInfo)");
                return;
            }
			PaymentFinishTask.PaymentFinishParams p = new PaymentFinishTask.PaymentFinishParams ();
			p.payment.currency_code = skuInfo.currencyCode;
			p.payment.price = skuInfo.price;
			// The order id comes from the purchase, while price and currency come from the SKU
			// info checked above.
			p.payment.order_id = purchase.getOrderId ();
			this.Params = p;
        }

        /// <summary>
        /// 返却されたデータの処理
        /// </summary>
        protected override int Parse ()
		{
			// Only result code 1 is handled as success; any other code is returned at once and no
			// client state is touched.
			int resultCode = base.Parse ();
			if (resultCode != 1) {
				return resultCode;
			}
            // Everything below runs inside one try, so a missing key or a failing UI call stops
            // the remaining updates, but whatever was already written stays.
            try {
                // An empty data object skips all updates and still returns the success code.
                if(ResponseData["data"].Count > 0) {
                    PaymentImpl pImpl = PaymentImpl.GetInstance();
                    string productId = ResponseData["data"]["product_id"].ToString();
                    bool isRefundedReceipt = false;
                    // is_refunded_receipt is optional and counts as false when absent; both popup
                    // paths receive it.
                    if(ResponseData["data"].Keys.Contains("is_refunded_receipt"))
                    {
                        isRefundedReceipt = ResponseData["data"]["is_refunded_receipt"].ToBoolean();
                    }
                    // When first_time is false the order is being processed again, so only the
                    // second popup is shown, and only for non-reward products.
                    if(ResponseData["data"]["first_time"].ToBoolean()) {
                        if(pImpl.isGoogleReward(productId)) {
                            // GooglePlayポイント支払いの場合
                            pImpl.StartCoroutine(pImpl.paymentUI.GooglePlayPointRewardFinished(ResponseData["data"]["google_reward_get_message"].ToString()));
                            // 未読プレゼント通知更新
                            Wizard.Data.MyPage.data.unread_mail_count = ResponseData["data"]["unread_present_count"].ToInt();
                            // For a Google reward, the unread present count from the reply
                            // replaces the cached value and the home menu badge.
                            MyPageMenu.Instance.HomeMenu.SetUnreadGiftCount(Wizard.Data.MyPage.data.unread_mail_count);
                        } else {
                            //adjust EventTrackingの送信
                            //獲得無料クリスタル数
                            int getFreeCrystral = (ResponseData["data"]["after_free_crystal"].ToInt() +
                                                   ResponseData["data"]["after_crystal"].ToInt() - 
                                                   ResponseData["data"]["before_crystal"].ToInt() - 
                                                   ResponseData["data"]["before_free_crystal"].ToInt());
                            //所有クリスタル数
                            int haveCrystral = (ResponseData["data"]["after_free_crystal"].ToInt() +
                                                ResponseData["data"]["after_crystal"].ToInt());
                            // The gain above is after total minus before total: 100 paid + 50 free
                            // before and 160 paid + 50 free after gives 60, and haveCrystral is
                            // 210. price stays 0 when the cached price string for the product does
                            // not parse as a number.
                            double price = 0;
                            double.TryParse(pImpl.ProductPriceList [productId], out price);
							// The tracking event uses the locally cached price, currency and
							// product name, but the order id from the server reply.
							AdjustManager.PaymentEvent(price, pImpl.StoreProductCurrencyCode,
                                ResponseData["data"]["order_id"].ToString(),pImpl.ProductNameList[productId],productId);

                            // 購入結果ポップアップ表示処理
                            pImpl.TryToShowBuyResultPopUp(getFreeCrystral, haveCrystral, isRefundedReceipt);

                        }
                    } else if(!pImpl.isGoogleReward(productId)) {
                        // 購入結果ポップアップを表示する処理(課金再処理時)
                        pImpl.TryToShowBuyResultPopUpSecond(isRefundedReceipt);
                    }

                    // purchased_times_data is optional; when present, its purchase count is
                    // stored, and the csv id is replaced only if the key exists, so otherwise the
                    // previous id stays.
                    if(ResponseData["data"].Keys.Contains("purchased_times_data") && ResponseData["data"]["purchased_times_data"] != null) {
                        Wizard.Data.Load.data._userCrystalCount._lastPaymentItemBuyNumber = ResponseData["data"]["purchased_times_data"]["number_of_product_purchased"].ToInt();
                        if(ResponseData["data"]["purchased_times_data"].Keys.Contains("csv_data_id")) {
                            Wizard.Data.Load.data._userCrystalCount._lastPaymentId = ResponseData["data"]["purchased_times_data"]["csv_data_id"].ToString();
                        }
                    } else {
                        // With no purchase-count data the last purchase record is reset to 0 and
                        // null.
                        Wizard.Data.Load.data._userCrystalCount._lastPaymentItemBuyNumber = 0;
                        Wizard.Data.Load.data._userCrystalCount._lastPaymentId = null;
                    }

                    // クリスタル所有数の更新
                    if(!pImpl.isGoogleReward(productId)) {
                        // Crystal totals are set from the after values and not added to, so total
                        // = after free + after paid, e.g. 50 + 160 = 210. Google reward purchases
                        // skip this block.
                        Wizard.Data.Load.data._userCrystalCount.total_crystal = ResponseData["data"]["after_free_crystal"].ToInt() + ResponseData["data"]["after_crystal"].ToInt();
                        Wizard.Data.Load.data._userCrystalCount.free_crystal = ResponseData["data"]["after_free_crystal"].ToInt();
                        Wizard.Data.Load.data._userCrystalCount.charge_crystal = ResponseData["data"]["after_crystal"].ToInt();

                        // Each screen is refreshed only if its instance currently exists.
                        if (MyPageMenu.Instance != null) {
                            MyPageMenu.Instance.UpdateCrystalCount ();
                        }

                        //ガチャルーレットの更新
                        if (CreateItemList.GetInstance () != null) {
                            CreateItemList.GetInstance ().UpdateCrystalCount ();	//ガチャ画面クリスタル所持数更新
                        }

                        if (GachaUI.GetInstance () != null) {
                            GachaUI.GetInstance ().UpdateUserItemCount ();	//ガチャルーレット画面（コラボはおおけくなる。ガチャTOPはオーバーレイ）バナー用クリスタル所持数更新
                        }
                    }
				}
			} catch (Exception ex) {
                // The exception is only written to the trace log; callers see the success code.
                Wizard.LocalLog.AccumulateTraceLog("PaymentFinish is called at irregular scene :" + ex);
            }
			// Reaching this line means the result code was 1.
			return resultCode;
		}
	}
}
