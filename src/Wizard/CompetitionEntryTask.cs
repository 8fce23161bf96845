/*
 * Enters a competition, paying with the chosen item type; on success Parse updates held goods from
 * "reward_list" and sets the remaining challenge count from the same data object.
 */
using System;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// コンペ大会エントリー
	/// </summary>
	public class CompetitionEntryTask : BaseTask
	{	
		public CompetitionEntryTask()
		{
			type = ApiType.Type.CompetitionEntry;
		}

		public void SetParameter(ArenaData.eARENA_PAY inPayType)
		{
			var data = new CompetitionEntryTaskParam();
			// The enum's integer value is what goes out as consume_item_type.
			data.consume_item_type = (int)inPayType;
			Params = data;
		}

		protected override int Parse()
		{
			int returnCode = base.Parse();

			if (returnCode != ReturnCodeDef.Success)
			{
				return returnCode;
			}

			// Goods are updated first, then the challenge count reads the same "data" object.
			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);

			// 入場回数カウントセット
			Data.ArenaData.CompetitionData.SetRestChallangeCountByEntry(ResponseData["data"]);

			return returnCode;
		}

		public class CompetitionEntryTaskParam : BaseParam
		{
			public int consume_item_type;
		}
	}
}
