/*
 * Parses a battle's treasure box result into the grade before and after, an opened flag and the
 * received rewards. The two Is methods decide from these which presentations run.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// バトル結果で宝箱キャンペーンの宝箱が上がった・開いたときの情報
	/// 応答の upgrade_treasure_box_info ({"before_grade", "after_grade", "is_opened", "reward_list"}) から読む。
	/// </summary>
	public class TreasureBoxCpResultInfo
	{
		public int BeforeGrade { get; private set; }

		public int AfterGrade { get; private set; }

		/// <summary>宝箱が開いて受け取った報酬</summary>
		public List<ReceivedReward> RewardDataList { get; private set; }

		private bool _isOpened;

		public TreasureBoxCpResultInfo()
		{
			RewardDataList = new List<ReceivedReward>();
		}

		public void Parse(JsonData data)
		{
			// Clearing first lets one instance be parsed again. A null or non-object input resets
			// everything to no change.
			RewardDataList.Clear();
			if (data == null || !data.IsObject)
			{
				BeforeGrade = AfterGrade = 0;
				_isOpened = false;
				return;
			}
			BeforeGrade = data.GetValueOrDefault("before_grade", 0);
			// A missing after grade equals the before grade, so no grade-up plays.
			AfterGrade = data.GetValueOrDefault("after_grade", BeforeGrade);
			_isOpened = data.GetValueOrDefault("is_opened", false);
			JsonData rewards;
			if (data.TryGetValue("reward_list", out rewards) && rewards != null && rewards.IsArray)
			{
				for (int i = 0; i < rewards.Count; i++)
				{
					RewardDataList.Add(new ReceivedReward(rewards[i]));
				}
			}
		}

		/// <summary>宝箱のグレードが上がったか (上がる演出を出す)</summary>
		public bool IsPlayGradeUpAnimation()
		{
			return AfterGrade > BeforeGrade;
		}

		/// <summary>宝箱が開いたか (報酬のダイアログを出す)</summary>
		public bool IsBoxOpened()
		{
			// An opened flag with an empty or absent reward list still counts as not opened.
			return _isOpened && RewardDataList.Count > 0;
		}
	}
}
