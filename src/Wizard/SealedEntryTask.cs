namespace Wizard
{
	/// <summary>
	/// Enters the sealed mode, paying as chosen: the goods spent are counted from the answer and the
	/// player is then in a run.
	/// </summary>
	public class SealedEntryTask : BaseTask
	{
		public class SealedEntryTaskParam : BaseParam
		{
			public int consume_item_type;
		}

		public SealedEntryTask(ArenaData.eARENA_PAY payType)
		{
			type = ApiType.Type.ArenaSealedEntry;
			Params = new SealedEntryTaskParam { consume_item_type = (int)payType };
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
			Data.ArenaData.SealedMyPageResponseData.EntryData.isJoin = true;
			return result;
		}
	}
}
