/*
 * Rebuilds the shared sleeve purchase list from data.sleeve_list. Each series whose id exists in
 * the sleeve series master becomes a series entry holding its products. Each product gets sale
 * info (localized name, prices, free flag, sales period), a purchased flag and a reward list. The
 * list is cleared only after a successful base parse, so success replaces earlier contents and
 * failure leaves them unchanged.
 */
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;

namespace Wizard
{
	/// <summary>
	/// スリーブ購入情報API
	/// </summary>
	public class SleevePurchaseInfoTask : BaseTask
	{
		public SleevePurchaseInfoTask()
		{
			type = ApiType.Type.SleeveInfo;
		}
		
		public class SleeveInfoTaskParam : BaseParam
		{
		}

		public void SetParameter()
		{
			SleeveInfoTaskParam param = new SleeveInfoTaskParam ();
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if(result != (int)Result.Success)
				return result;

			Wizard.Data.SleevePurchaseInfo.seriesList.Clear ();

			var sleeveList = ResponseData ["data"] ["sleeve_list"];
			for (int i = 0; i < sleeveList.Count; ++i)
			{
				var responseData = sleeveList[i];

				// series_idを取得
				var series_id = (int)responseData["series_id"];

				// master list に存在すれば、追加対象
				if (Wizard.Data.Master.SleeveSeriesIdDic.ContainsKey (series_id) == false)
				{
					// A series absent from the master is skipped entirely, together with all of
					// its products.
					continue;
				}

				// シリーズ分の情報を生成
				var seriesData = new SleeveSeriesPurchaseInfo ();
				seriesData.series_id = series_id;
				// is_new is optional and is treated as false when the key is missing.
				seriesData.IsNew = responseData.Keys.Contains ("is_new") ? responseData ["is_new"].ToBoolean () : false;

				{
					// 対象シリーズ情報内の product_info を参照する
					var productInfo = responseData ["product_info"];
					for (int j = 0; j < productInfo.Count; ++j)
					{
						// 対象 product_info を参照する
						var responseProduct = productInfo [j];
						
						// product_idを取得
						var productId = (int)responseProduct ["product_id"];
						
						// 商品情報を生成
						var product = new SleeveProductInfo ();
						product.product_id = productId;
						
						// 販売情報を生成
						ShopCommonSaleInfo info = new ShopCommonSaleInfo();
						
						// jsonデータより設定データを生成
						string nameKey = responseProduct["name"] != null ? responseProduct["name"].ToString() : string.Empty;
						// A null name value gives an empty key before the lookup in the sleeve
						// product text table.
						info.name = Data.Master.GetSleeveProductText(nameKey);

						// Both prices are optional. An absent key leaves that cost field at
						// whatever ShopCommonSaleInfo starts with.
						if(responseProduct.Keys.Contains("price_crystal") )
						{
							info.costCrystal = (int)responseProduct["price_crystal"];
						}
						if(responseProduct.Keys.Contains("price_rupy") )
						{
							info.costRupy = (int)responseProduct["price_rupy"];
						}

						product.is_purchased = (bool)responseProduct ["is_purchased_product"];
						
						info.isFree = false;
						// isFree becomes true only when both costs are non-null and neither is
						// above zero. For example, crystal 0 with rupy 0 gives true, and crystal 0
						// with rupy 100 gives false.
						if( (info.costCrystal != null) && (info.costRupy != null) )
						{
							if( ( info.costCrystal <= 0) && ( info.costRupy <= 0) )
							{
								info.isFree = true;
							}
						}

						info.expirtyTimeInfo = new ShopExpirtyInfo(responseProduct["sales_period_info"]);

						// 商品情報に販売情報を設定
						product.saleInfo = info;

						// The reward list is cleared before filling, so each product holds only
						// the rewards listed for it in this response.
						product.rewardInfoList.Clear ();
						var rewardInfo = responseProduct ["rewards"];
						for (int k = 0; k < rewardInfo.Count; ++k)
						{
							// 報酬情報取得
							ShopCommonRewardInfo rewardData = new ShopCommonRewardInfo();
							rewardData.Type = rewardInfo[k]["reward_type"].ToInt();
							rewardData.UserGoodsId = rewardInfo[k]["reward_detail_id"].ToLong();
							rewardData.Num  = rewardInfo[k]["reward_number"].ToInt();
							
							// 商品情報に報酬情報を設定
							product.rewardInfoList.Add(rewardData);
						}

						// シリーズ情報に商品情報を追加
						seriesData.productList.Add (product);
					}

					// リストにシリーズ情報追加
					Wizard.Data.SleevePurchaseInfo.seriesList.Add(seriesData);
				}
			}

			return result;
		}
	}
}
