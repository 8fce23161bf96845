using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Arena.TwoPick
{
	/// <summary>
	/// Chaos drafts offer leader characters instead of classes: each a chaos id, its class and its
	/// character. The Selected ids are those picked (0 while none is).
	/// </summary>
	public class CandidateChaos
	{
		public class ChaosCharaData
		{
			public int ChaosId;
			public int ClassId;
			public int CharaId;
			//! The classes whose cards the chaos leader's deck may hold.
			public int[] SourceClassIds = new int[0];

			public ChaosCharaData(JsonData data)
			{
				ChaosId = data.GetValueOrDefault("chaos_id", 0);
				ClassId = data.GetValueOrDefault("class_id", 0);
				CharaId = data.GetValueOrDefault("chara_id", 0);
				JsonData sources;
				if (data.TryGetValue("source_class_ids", out sources) && sources != null && sources.IsArray)
				{
					SourceClassIds = new int[sources.Count];
					for (int i = 0; i < sources.Count; i++)
					{
						SourceClassIds[i] = sources[i].ToInt();
					}
				}
			}
		}

		public ChaosCharaData[] CharaData = new ChaosCharaData[0];
		public int SelectedChaosId;
		public int SelectedCharaId;
		public int SelectedClassId;

		public CandidateChaos()
		{
		}

		/// <summary>
		/// From a chaos class_info answer: {chaos_chara_list: [{chaos_id, class_id, chara_id}],
		/// selected_chaos_id, selected_chara_id, selected_class_id}.
		/// </summary>
		public CandidateChaos(JsonData data)
		{
			if (data == null || !data.IsObject)
			{
				return;
			}
			JsonData list;
			if (data.TryGetValue("chaos_chara_list", out list) && list != null && list.IsArray)
			{
				CharaData = new ChaosCharaData[list.Count];
				for (int i = 0; i < list.Count; i++)
				{
					CharaData[i] = new ChaosCharaData(list[i]);
				}
			}
			SelectedChaosId = data.GetValueOrDefault("selected_chaos_id", 0);
			SelectedCharaId = data.GetValueOrDefault("selected_chara_id", 0);
			SelectedClassId = data.GetValueOrDefault("selected_class_id", 0);
		}
	}
}
