using System.Collections.Generic;
using LitJson;
using Wizard;

/// <summary>
/// What the server answers when a story is reported finished: the chapter's clear rewards, the
/// rewards of a skipped story, missions achieved, and the leader's level and experience. A new
/// detail holds empty lists, so a report that carried none shows no rewards.
/// </summary>
public class StoryFinishDetail
{
	public List<ReceivedReward> StoryClearRewards = new List<ReceivedReward>();
	public List<ReceivedReward> Rewards = new List<ReceivedReward>();
	public AchievedInfo AchievedInfo = new AchievedInfo();
	public int class_chara_level;
	public int class_chara_experience;

	public StoryFinishDetail()
	{
	}

	/// <summary>
	/// Reads the data part of a finish response: story_clear_reward_list, achieved_info,
	/// class_chara_level and class_chara_experience, each optional (its reward_list holds the
	/// goods' totals, for the held counts, and no rewards to show).
	/// </summary>
	public StoryFinishDetail(JsonData data)
	{
		ReadRewards(data, "story_clear_reward_list", StoryClearRewards);
		if (data.TryGetValue("achieved_info", out var achievedInfo))
		{
			AchievedInfo.Read(achievedInfo);
		}
		class_chara_level = data.GetValueOrDefault("class_chara_level", 0);
		class_chara_experience = data.GetValueOrDefault("class_chara_experience", 0);
	}

	private static void ReadRewards(JsonData data, string key, List<ReceivedReward> rewards)
	{
		if (!data.TryGetValue(key, out var list) || list == null || !list.IsArray)
		{
			return;
		}

		for (var i = 0; i < list.Count; i++)
		{
			rewards.Add(new ReceivedReward(list[i]));
		}
	}
}
