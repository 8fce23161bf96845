using System.Collections.Generic;

namespace Wizard
{
    public class PracticePuzzleInfoTask : BaseTask
    {
        /// <summary>
        /// Initialized at declaration, so the list is never null.
        /// </summary>
        public List<PracticePuzzleData> PuzzleDataList
        {
            get;
            private set;
        } = new List<PracticePuzzleData>();

        public PracticePuzzleInfoTask()
        {
            this.type = ApiType.Type.PracticePuzzleInfo;
        }


        protected override int Parse()
        {
            int _check_point_0 = base.Parse();
            if (_check_point_0 != ReturnCodeDef.Success)
            {
                return _check_point_0;
            }

            var _data_1 = this.ResponseData["data"];

            for (int _i_puzzle_list_index_3 = 0; _i_puzzle_list_index_3 < _data_1.Count; _i_puzzle_list_index_3++)
            {
                // "data" is itself the array of puzzles. Each successful Parse appends entries to
                // this list.
                PuzzleDataList.Add(new PracticePuzzleData(_data_1[_i_puzzle_list_index_3]));
            }
            return _check_point_0;
        }
    }
}
