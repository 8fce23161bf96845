/*
 * Fetches the list of purchasable items and rebuilds the product lookup tables held by the
 * PaymentImpl singleton. Parse reads the result code straight from data_headers and, on success,
 * clears every table before refilling them from each entry of the data array. Most tables are
 * keyed by store product id. ProductPurchaseLimitList and ProductPurchaseNumberList are keyed by
 * the server's item id, and ProductCsvIdList links the two ids.
 */
using System;
using static Cute.Toolbox;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// 支払いアイテムリスト取得
	/// </summary>
	public class PaymentItemListTask : NetworkTask
	{
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentItemList;
		public override string Url { get { return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList [apiType]); } }

        /// <summary>
		/// 返却されたデータの処理
		/// </summary>
		protected override int Parse ()
		{
            PaymentImpl paymentImpl = PaymentImpl.GetInstance();
			// The result code is cast from the header directly instead of coming from base.Parse;
			// a non-success code leaves the previous tables in place.
			resultCode = (int)ResponseData ["data_headers"] ["result_code"];
			if (resultCode != 1) {
				return resultCode;
			}
			LitJson.JsonData datas = base.ResponseData ["data"];
			// All tables are cleared so that products no longer returned disappear; the two price
			// tables are cleared but not refilled here.
			paymentImpl.ProductIdList.Clear ();
			paymentImpl.IdList.Clear ();
			paymentImpl.ProductNameList.Clear ();
			paymentImpl.ProductPriceList.Clear ();
			paymentImpl.ProductTextList.Clear ();
			paymentImpl.ProductPurchaseLimitList.Clear ();
			paymentImpl.ProductPurchaseNumberList.Clear ();
			paymentImpl.FormatProductPriceList.Clear ();
			paymentImpl.ProductCsvIdList.Clear ();
			paymentImpl.ProductImageNameList.Clear ();
			paymentImpl.ProductIsSpecialShop.Clear();
			paymentImpl.ProductCurrentPurchaseCount.Clear();
			paymentImpl.ProductPurchaseLimitCount.Clear();
			paymentImpl.ProductEndTime.Clear ();

			for (int i = 0; i < datas.Count; i++) {
				LitJson.JsonData data = datas[i];

				string ProductId = data["store_product_id"].ToString ();
				// A literal backslash-n in the name text becomes a real line break.
				string ProductName = data["name"].ToString ().Replace ("\\n", "\n");
				string ProductText = data["text"].ToString ();
                string ProductPurchaseLimit = data["purchase_limit"].ToString();
				string ProductId_Int = data["id"].ToString ();
                string ProductPurchaseNumber;
				string ProductName_Img = data["image_name"].ToString ();
				string end_time = data["end_time"].ToString ();
				// Any nonzero special_shop_flag counts as a special-shop item.
				bool isSpecialShopFlag = data ["special_shop_flag"].ToInt () == 0 ? false : true;

				paymentImpl.ProductIdList.Add(ProductId);
				paymentImpl.IdList.Add(ProductId_Int);
				paymentImpl.ProductNameList.Add(ProductId, ProductName);
				paymentImpl.ProductTextList.Add(ProductId, ProductText);
				paymentImpl.ProductPurchaseLimitList.Add(ProductId_Int, ProductPurchaseLimit);
				// purchase_limit must be integer text, because int.Parse throws on anything else.
				paymentImpl.ProductPurchaseLimitCount.Add(ProductId, int.Parse(ProductPurchaseLimit));
				paymentImpl.ProductImageNameList.Add(ProductId,ProductName_Img);

                // number_of_product_purchased is optional; items without it get no entry in either
                // purchase-count table.
                if(data.Keys.Contains("number_of_product_purchased") && data["number_of_product_purchased"] != null) {
                    ProductPurchaseNumber = data["number_of_product_purchased"].ToString();
                    paymentImpl.ProductPurchaseNumberList.Add(ProductId_Int, ProductPurchaseNumber);
                    paymentImpl.ProductCurrentPurchaseCount.Add(ProductId, int.Parse(ProductPurchaseNumber));
                }

                // Maps the store product id to the server id, so lookups can move between the two
                // key types.
                paymentImpl.ProductCsvIdList.Add(ProductId, ProductId_Int);
				paymentImpl.ProductIsSpecialShop.Add(ProductId, isSpecialShopFlag);
				paymentImpl.ProductEndTime.Add (ProductId, end_time);
			}
			// Returns 1 here, after every entry has been added.
			return resultCode;
		}
	}
}
