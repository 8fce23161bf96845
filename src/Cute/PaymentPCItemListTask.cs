/*
 * Fetches the PC item list and rebuilds the product tables on the PaymentPC singleton, much like
 * the mobile list task. Unlike that task, every entry here carries its price and current purchase
 * count, so those tables are filled for each product. The price table filled here is the one
 * PCPlatformSTEAM.SetParameter reads when a purchase starts.
 */
using System;
using static Cute.Toolbox;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// 支払いアイテムリスト取得
	/// </summary>
	public class PaymentPCItemListTask : NetworkTask
	{
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentPCItemList;
		public override string Url { get { return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList [apiType]); } }

		/// <summary>
		/// 返却されたデータの処理
		/// </summary>
		protected override int Parse ()
		{
			PaymentPC paymentImpl = PaymentPC.GetInstance();
			// The result code is cast from the header directly; a non-success code keeps the
			// previous tables.
			resultCode = (int)ResponseData ["data_headers"] ["result_code"];
			if (resultCode != 1) {
				return resultCode;
			}
			LitJson.JsonData datas = base.ResponseData ["data"];
			// Clearing first drops products the server no longer returns.
			paymentImpl.ProductIdList.Clear ();
			paymentImpl.IdList.Clear ();
			paymentImpl.ProductNameList.Clear ();
			paymentImpl.ProductPriceList.Clear ();
			paymentImpl.ProductTextList.Clear ();
			paymentImpl.ProductPurchaseLimitList.Clear ();
			paymentImpl.FormatProductPriceList.Clear ();
			paymentImpl.ProductCsvIdList.Clear ();
			paymentImpl.ProductImageNameList.Clear ();
			paymentImpl.ProductIsSpecialShop.Clear();
			paymentImpl.ProductCurrentPurchaseCount.Clear();
			paymentImpl.ProductPurchaseLimitCount.Clear();
			paymentImpl.ProductEndTime.Clear ();

			for (int i = 0; i < datas.Count; i++) {
				LitJson.JsonData data = datas[i];

				string product_id = data["store_product_id"].ToString ();
				string name = data["name"].ToString ().Replace ("\\n", "\n");
				string text = data["text"].ToString ();
				string price = data["price"].ToString (); // 画面表示用のあらかじめ出力されている値段なので、既にドルがついていたりしている
				string purchase_limit = data["purchase_limit"].ToString ();
				string id = data["id"].ToString ();
				string name_img = data["image_name"].ToString ();
				string end_time = data["end_time"].ToString ();
				bool isSpecialShopFlag = data ["special_shop_flag"].ToInt () == 0 ? false : true;
				// purchase_num_current is read for every entry, so each item needs it.
				int purchaseNumCurrent = data ["purchase_num_current"].ToInt ();

				paymentImpl.ProductIdList.Add(product_id);
				paymentImpl.IdList.Add(id);
				paymentImpl.ProductNameList.Add(product_id, name);
				// The same display-ready price string goes into both the raw and the formatted
				// price table.
				paymentImpl.ProductPriceList.Add(product_id, price);
				paymentImpl.FormatProductPriceList.Add(product_id, price);
				paymentImpl.ProductTextList.Add(product_id, text);
				// The limit string is keyed by server id, while its parsed integer below is keyed
				// by store product id.
				paymentImpl.ProductPurchaseLimitList.Add(id, purchase_limit);
				paymentImpl.ProductCsvIdList.Add(product_id, id);
				paymentImpl.ProductImageNameList.Add(product_id,name_img);
				paymentImpl.ProductIsSpecialShop.Add(product_id, isSpecialShopFlag);
				paymentImpl.ProductCurrentPurchaseCount.Add(product_id, purchaseNumCurrent);
				// purchase_limit must be integer text, or int.Parse throws.
				paymentImpl.ProductPurchaseLimitCount.Add (product_id, int.Parse (purchase_limit));
				paymentImpl.ProductEndTime.Add (product_id, end_time);
			}
			return resultCode;
		}
	}
}
