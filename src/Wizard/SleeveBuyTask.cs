/*
 * Buys a sleeve product identified by series, product and sales type. On success it recalculates
 * the user's owned item counts from the response's data.reward_list.
 */
namespace Wizard
{
	/// <summary>
	/// スリーブ購入API
	/// </summary>
	public class SleeveBuyTask : BaseTask
	{
		public SleeveBuyTask()
		{
            type = ApiType.Type.SleeveBuy;
		}

		public class SleeveBuyTaskParam : BaseParam
		{
			public int series_id;
			public int product_id;
			public int sales_type;
		}

		public void SetParameter(int series_id, int productId, ShopCommonUtility.SalesType sales_type)
		{
			SleeveBuyTaskParam param = new SleeveBuyTaskParam ();

			param.series_id = series_id;
			param.product_id = productId;
			// The sales type enum is stored as its integer value in the request parameters.
			param.sales_type = (int)sales_type;

			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse ();
			if (result != (int)Result.Success)
				return result;
			
			// ユーザのアイテム所持数の再計算
			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
			
			return result;
		}

	}
}
