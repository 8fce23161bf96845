/*
 * Sends the ids of the chosen presents, and on success rebuilds Result from the response. It also
 * refreshes the goods the player holds and the tutorial state.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// プレゼント受け取り (gift/receive_gift, tutorial/gift_receive): receives the presents named,
	/// keeps what became of each and the totals received (Result), and updates the goods held.
	/// </summary>
	public class MailReadTask : BaseTask
	{
		public class MailReadTaskParam : BaseParam
		{
			public long[] present_id_list;
		}

		public ReadMail Result { get; private set; }

		public MailReadTask()
		{
			type = ApiType.Type.MailRead;
		}

		public void SetParameter(IEnumerable<long> presentIds, bool isTutorial)
		{
			// The endpoint is chosen on each call, so the choice made here overrides the
			// constructor's default.
			type = isTutorial ? ApiType.Type.MailReadTutorial : ApiType.Type.MailRead;
			// Copies the sequence into an array once, so a lazy enumerable is read only here.
			Params = new MailReadTaskParam { present_id_list = new List<long>(presentIds).ToArray() };
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			// On any code other than NORMAL, Result is not rebuilt and keeps its earlier value, or
			// null if no call has succeeded yet.
			if (ret != eErrorCode.NORMAL)
			{
				return ret;
			}
			JsonData data = ResponseData["data"];
			// New lists on each success, so an absent list in the response leaves an empty list
			// rather than old entries.
			Result = new ReadMail { data = new ReadMailDetail { mail_result_list = new List<MailResult>(), total_recieve_count_list = new List<ReceivedReward>() } };
			JsonData list;
			if (data.TryGetValue("mail_result_list", out list) && list.IsArray)
			{
				for (int i = 0; i < list.Count; i++)
				{
					// Missing fields become 0, and reward_type and result are kept as the raw
					// numbers from the response.
					Result.data.mail_result_list.Add(new MailResult { present_id = list[i].GetValueOrDefault("present_id", 0L), reward_type = list[i].GetValueOrDefault("reward_type", 0), reward_detail_id = list[i].GetValueOrDefault("reward_detail_id", 0L), reward_number = list[i].GetValueOrDefault("reward_number", 0), result = list[i].GetValueOrDefault("result", 0) });
				}
			}
			if (data.TryGetValue("total_recieve_count_list", out list) && list.IsArray)
			{
				for (int i = 0; i < list.Count; i++)
				{
					Result.data.total_recieve_count_list.Add(new ReceivedReward(list[i]));
				}
			}
			Result.data.is_unreceived_present = data.GetValueOrDefault("is_unreceived_present", false);
			// reward_list is indexed directly, with no TryGetValue check like the lists above.
			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data["reward_list"]);
			// The tutorial's gift moves the tutorial on (its answer's step).
			Data.Load.data._userTutorial.Update(data);
			return ret;
		}
	}
}
