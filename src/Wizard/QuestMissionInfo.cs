/*
 * Holds missions parsed from a JSON array, one QuestMissionData per element; the list is created
 * in both constructors, so null input gives an empty list.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	public class QuestMissionInfo
	{
		public List<QuestMissionData> MissionDataList { get; private set; }

		public QuestMissionInfo()
		{
			Initialize();
		}

		public QuestMissionInfo(JsonData data)
		{
			Initialize();

			if (data == null) { return; }
			
			for (var i = 0; i < data.Count; ++i)
			{
				var parsedData = new QuestMissionData(data[i]);
				MissionDataList.Add(parsedData);
			}
        }

        private void Initialize()
        {
            MissionDataList = new List<QuestMissionData>();
        }
	}
}
