namespace Wizard
{
	/// <summary>
	/// Enters the colosseum (arena_colosseum/entry), paid with rupies, crystals, a ticket or the
	/// free entry; the answer's goods and colosseum state are taken in.
	/// </summary>
	public class ColosseumEntryTask : BaseTask
	{
		public class ColosseumEntryTaskParam : BaseParam
		{
			public int consume_item_type;
		}

		public ColosseumEntryTask()
		{
			type = ApiType.Type.ColosseumEntry;
		}

		public void SetParameter(ArenaData.eARENA_PAY payType)
		{
			var param = new ColosseumEntryTaskParam();
			param.consume_item_type = (int)payType;
			Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			LitJson.JsonData data = ResponseData["data"];
			LitJson.JsonData rewards;
			if (data.IsObject && data.TryGetValue("reward_list", out rewards) && rewards != null)
			{
				PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(rewards);
			}
			Data.ArenaData.ColosseumData.isJoin = true;
			ColosseumEntryInfoTask.SetColosseumInfo(ResponseData);
			return result;
		}
	}
}
