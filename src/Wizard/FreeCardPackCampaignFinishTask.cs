/*
 * Reports the end of a free card pack campaign, sending the campaign id, the chosen prize id and
 * the number of opened boxes. Afterwards it updates the player's owned goods from any rewards in
 * the response.
 */
using LitJson;
using System;

namespace Wizard
{
	public class FreeCardPackCampaignFinishTask : BaseTask
	{
		public class FreeCardPackCampaignFinishTaskParam : BaseParam
		{
			public int campaign_id
			{
				get;
				set;
			}

			public int prize
			{
				get;
				set;
			}

			public int opened_box
			{
				get;
				set;
			}
		}

		public FreeCardPackCampaignFinishTask()
		{
			type = ApiType.Type.FreeCardPackBoxFinish;
		}

		public void SetParameter(int campaignId, int prizeId, int openedBox)
		{
			FreeCardPackCampaignFinishTaskParam freeCardPackCampaignFinishTaskParam = new FreeCardPackCampaignFinishTaskParam();
			freeCardPackCampaignFinishTaskParam.campaign_id = campaignId;
			freeCardPackCampaignFinishTaskParam.prize = prizeId;
			freeCardPackCampaignFinishTaskParam.opened_box = openedBox;
			Params = freeCardPackCampaignFinishTaskParam;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			// Only result code 1 goes on to the reward update; any other code is returned as is.
			if (result != 1)
			{
				return result;
			}
			// reward_list is optional here; when it is absent, the owned goods counts are left
			// unchanged.
			if (ResponseData["data"].TryGetValue("reward_list", out JsonData value))
			{
				PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(value);
			}
			return result;
		}
	}
}
