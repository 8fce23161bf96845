using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.SkinPurchase;

namespace Wizard
{
	/// <summary>
	/// The leader skins the shop sells (leader_skin/products): each series with its set price and
	/// its skins, their voice actor, description, price and whether they are held.
	/// </summary>
	public class SkinPurchaseInfoTask : BaseTask
	{
		public List<SkinSeriesPurchaseInfo> SeriesList { get; private set; } = new List<SkinSeriesPurchaseInfo>();

		public SkinPurchaseInfoTask()
		{
			type = ApiType.Type.SkinInfo;
			Params = new BaseParam();
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != eERRCODE_SUCCESS || !IsResponseDataExist(ResponseData))
			{
				return result;
			}
			JsonData seriesList = ResponseData[data_str]["series_list"];
			for (int i = 0; i < seriesList.Count; i++)
			{
				SkinSeriesPurchaseInfo series = new SkinSeriesPurchaseInfo();
				series.series_id = seriesList[i].GetValueOrDefault("series_id", 0);
				series.IsNew = seriesList[i].GetValueOrDefault("is_new", false);
				series.saleInfo = SaleInfo(seriesList[i]);
				JsonData products = seriesList[i]["product_list"];
				for (int j = 0; j < products.Count; j++)
				{
					SkinProductInfo product = new SkinProductInfo();
					product.product_id = products[j].GetValueOrDefault("product_id", 0);
					product.leader_skin_id = products[j].GetValueOrDefault("leader_skin_id", 0);
					product.cv_name = products[j].GetValueOrDefault("cv_name", string.Empty);
					product.description = products[j].GetValueOrDefault("description", string.Empty);
					product.is_purchased = products[j].GetValueOrDefault("is_purchased_product", false);
					product.saleInfo = SaleInfo(products[j]);
					JsonData rewards = products[j]["reward_list"];
					for (int k = 0; k < rewards.Count; k++)
					{
						ShopCommonRewardInfo reward = new ShopCommonRewardInfo();
						reward.Type = rewards[k].GetValueOrDefault("reward_type", 0);
						reward.UserGoodsId = rewards[k].GetValueOrDefault("reward_detail_id", 0L);
						reward.Num = rewards[k].GetValueOrDefault("reward_number", 0);
						product.rewardInfoList.Add(reward);
					}
					series.productList.Add(product);
				}
				SeriesList.Add(series);
			}
			return result;
		}

		// The name, picture and crystal price of a skin or a series (skins are sold for crystals only).
		private static ShopCommonSaleInfo SaleInfo(JsonData json)
		{
			ShopCommonSaleInfo sale = new ShopCommonSaleInfo();
			sale.name = json.GetValueOrDefault("name", string.Empty);
			sale.path = json.GetValueOrDefault("thumbnail", string.Empty);
			sale.costCrystal = json.GetValueOrDefault("price_crystal", 0);
			return sale;
		}
	}

	/// <summary>
	/// Buys one leader skin (leader_skin/buy) or a whole series (leader_skin/buy_set) for crystals;
	/// the goods held follow the answer's reward_list.
	/// </summary>
	public class SkinBuyTask : BaseTask
	{
		public class SkinBuyTaskParam : BaseParam
		{
			public int series_id;
			public int product_id;
		}

		public SkinBuyTask(bool isSeries)
		{
			type = isSeries ? ApiType.Type.SkinBuyMulti : ApiType.Type.SkinBuySingle;
		}

		public void SetParameter(int seriesId, int productId)
		{
			SkinBuyTaskParam param = new SkinBuyTaskParam();
			param.series_id = seriesId;
			param.product_id = productId;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != eERRCODE_SUCCESS || !IsResponseDataExist(ResponseData))
			{
				return result;
			}
			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData[data_str]["reward_list"]);
			return result;
		}
	}
}
