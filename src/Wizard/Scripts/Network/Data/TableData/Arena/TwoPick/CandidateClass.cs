using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// The classes offered at the start of a draft (up to four) and the one picked; 0 means none
	/// picked yet.
	/// </summary>
	public class CandidateClass
	{
		public int classId1;
		public int classId2;
		public int classId3;
		public int classId4;
		public int selectedClassId;
		public int selectedCharacterId;
		public int SelectedChaosId;

		public CandidateClass()
		{
		}

		/// <summary>
		/// From a class_info answer: {class_id_1..class_id_4, selected_class_id, selected_chara_id,
		/// selected_chaos_id}.
		/// </summary>
		public CandidateClass(JsonData data)
		{
			if (data == null || !data.IsObject)
			{
				return;
			}
			classId1 = data.GetValueOrDefault("class_id_1", 0);
			classId2 = data.GetValueOrDefault("class_id_2", 0);
			classId3 = data.GetValueOrDefault("class_id_3", 0);
			classId4 = data.GetValueOrDefault("class_id_4", 0);
			selectedClassId = data.GetValueOrDefault("selected_class_id", 0);
			selectedCharacterId = data.GetValueOrDefault("selected_chara_id", 0);
			SelectedChaosId = data.GetValueOrDefault("selected_chaos_id", 0);
		}
	}
}
