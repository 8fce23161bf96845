/*
 * Loads practice puzzle missions, building one PracticePuzzleMissionData per element of the data
 * array, in array order.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class PracticePuzzleMissionListTask : BaseTask
    {
        public List<PracticePuzzleMissionData> MissionData
        {
            get;
            private set;
        }

        public PracticePuzzleMissionListTask()
        {
            this.type = ApiType.Type.PracticePuzzleMissionList;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ReturnCodeDef.Success)
            {
                return result;
            }
            // A new list replaces the old one on each successful parse. After a failure,
            // MissionData keeps its last value, which is null if no parse has succeeded.
            MissionData = new List<PracticePuzzleMissionData>();
            var data = this.ResponseData["data"];
            for (int missionIndex = 0; missionIndex < data.Count; missionIndex++)
            {
                MissionData.Add(new PracticePuzzleMissionData(data[missionIndex]));
            }
            return result;
        }
    }
}
