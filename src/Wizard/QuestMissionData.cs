using LitJson;

namespace Wizard
{
	/// <summary>
	/// One mission of the quest: what to do, the quest points it gives and whether the player has
	/// done it. From an entry of quest/mission_info: {mission_id, mission_text, point, is_clear}.
	/// </summary>
	public class QuestMissionData
	{
		public int MissionId { get; private set; }
		public string MissionText { get; private set; }
		public int MissionPoint { get; private set; }
		public bool IsCleared { get; private set; }

		public QuestMissionData(JsonData data)
		{
			MissionId = data.GetValueOrDefault("mission_id", 0);
			MissionText = data.GetValueOrDefault("mission_text", string.Empty);
			MissionPoint = data.GetValueOrDefault("point", 0);
			IsCleared = data.GetValueOrDefault("is_clear", false);
		}
	}
}
