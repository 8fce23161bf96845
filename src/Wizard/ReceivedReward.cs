using LitJson;

namespace Wizard
{
	/// <summary>
	/// One reward the server gave: goods type, goods id and count, and the message shown with it.
	/// </summary>
	public class ReceivedReward
	{
		public int reward_type;
		public long rewardUserGoodsId;
		public int reward_count;
		public string reward_message;

		/// <summary>The grade of the treasure box the reward came in (bingo boxes), when it came in one.</summary>
		public int? _gradeId;

		/// <summary>Whether a bingo line's reward was given (its line completed, the entry's is_achieved).</summary>
		public bool isReceived;

		public ReceivedReward(int type, long userGoodsId, int count)
		{
			reward_type = type;
			rewardUserGoodsId = userGoodsId;
			reward_count = count;
			reward_message = "";
		}

		/// <summary>
		/// From a reward entry {reward_type, reward_detail_id, reward_number, reward_message}.
		/// </summary>
		public ReceivedReward(JsonData data)
			: this(data.GetValueOrDefault("reward_type", 0), data.GetValueOrDefault("reward_detail_id", 0L), data.GetValueOrDefault("reward_number", 0))
		{
			reward_message = data.GetValueOrDefault("reward_message", "");
			JsonData grade;
			if (data.TryGetValue("grade_id", out grade) && grade != null)
			{
				_gradeId = grade.ToInt();
			}
		}

		/// <summary>
		/// A pack opening result names its goods as item_type, item_id and item_num.
		/// </summary>
		public static ReceivedReward CreateFromPackInfoResult(JsonData data)
		{
			return new ReceivedReward(data.GetValueOrDefault("item_type", data.GetValueOrDefault("reward_type", 0)),
				data.GetValueOrDefault("item_id", data.GetValueOrDefault("reward_detail_id", 0L)),
				data.GetValueOrDefault("item_num", data.GetValueOrDefault("reward_number", 0)));
		}

		/// <summary>
		/// A bingo line reward is a plain reward entry, with whether it was given.
		/// </summary>
		public static ReceivedReward CreateFromBingoLineReward(JsonData data)
		{
			ReceivedReward reward = new ReceivedReward(data);
			reward.isReceived = data.GetValueOrDefault("is_achieved", 0) == (int)GlobalDefine.BingoMissionState.Cleared;
			return reward;
		}

		/// <summary>
		/// A bingo mission reward is a plain reward entry.
		/// </summary>
		public static ReceivedReward CreateFromBingoMissionReward(JsonData data)
		{
			return new ReceivedReward(data);
		}
	}
}
