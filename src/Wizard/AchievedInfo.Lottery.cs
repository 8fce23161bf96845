using LitJson;
using Wizard.Lottery;

namespace Wizard
{
	public partial class AchievedInfo
	{
		/// <summary>
		/// The lottery entry an answer applied (an empty one when none was).
		/// </summary>
		public LotteryApplyData _lotteryData = LotteryApplyData.EmptyData();

		partial void ReadLottery(JsonData data)
		{
			JsonData lottery;
			if (data.TryGetValue("lottery_data", out lottery) && lottery != null && lottery.IsObject)
			{
				_lotteryData = new LotteryApplyData(lottery);
			}
		}
	}
}
