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
            int _check_point_0 = base.Parse();
            if (_check_point_0 != ReturnCodeDef.Success)
            {
                return _check_point_0;
            }
            // Rebuilt on each success and null before the first one. An empty array gives an empty
            // list.
            MissionData = new List<PracticePuzzleMissionData>();
            var _data_1 = this.ResponseData["data"];
            // "data" is an array with one element per mission.
            for (int _i_puzzle_list_index_3 = 0; _i_puzzle_list_index_3 < _data_1.Count; _i_puzzle_list_index_3++)
            {
                MissionData.Add(new PracticePuzzleMissionData(_data_1[_i_puzzle_list_index_3]));
            }
            return _check_point_0;
        }
    }
}
