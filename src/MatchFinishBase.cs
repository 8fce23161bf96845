using System.Collections.Generic;
using LitJson;
using Wizard;

/// <summary>
/// What every battle finish answer gives back, whatever the mode: the raw answer, win or loss,
/// class experience, the missions and achievements it completed and their rewards. A mode's
/// finish detail adds its own fields; its finish task fills this part with Read.
/// </summary>
public partial class MatchFinishBase
{
	public JsonData _responseData;

	public BattleManagerBase.BATTLE_RESULT_TYPE battleResult;

	public int get_class_chara_experience;
	public int class_chara_experience;
	public int class_chara_level;

	public AchievedInfo AchievedInfo { get; set; } = new AchievedInfo();

	public List<ReceivedReward> _missionRewards = new List<ReceivedReward>();

	/// <summary>
	/// Set once a finish answer has been read into this detail.
	/// </summary>
	public bool IsProcessed;

	public List<UserMission> achieved_mission_list
	{
		get { return AchievedInfo._missions; }
	}

	public List<UserAchievement> achieved_achievement_list
	{
		get { return AchievedInfo._achievements; }
	}

	/// <summary>
	/// Reads the common part of a finish answer ({data_headers, data}): battle_result,
	/// get_class_experience, class_experience, class_level and the achieved info under
	/// mission_result. Keys that are missing leave their fields as they are.
	/// </summary>
	public void Read(JsonData response)
	{
		_responseData = response;
		JsonData data;
		if (response == null || !response.IsObject || !response.TryGetValue("data", out data) || data == null || !data.IsObject)
		{
			IsProcessed = true;
			return;
		}
		battleResult = (BattleManagerBase.BATTLE_RESULT_TYPE)data.GetValueOrDefault("battle_result", (int)battleResult);
		get_class_chara_experience = data.GetValueOrDefault("get_class_experience", get_class_chara_experience);
		class_chara_experience = data.GetValueOrDefault("class_experience", class_chara_experience);
		class_chara_level = data.GetValueOrDefault("class_level", class_chara_level);
		JsonData achieved;
		if (data.TryGetValue("mission_result", out achieved) && achieved != null && achieved.IsObject)
		{
			AchievedInfo.Read(achieved);
			_missionRewards = new List<ReceivedReward>(AchievedInfo._rewards);
		}
		IsProcessed = true;
	}
}
