/*
 * Reads the practice puzzles, whose data field is an array, and turns each element into a
 * PracticePuzzleData in array order.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class PracticePuzzleInfoTask : BaseTask
    {
        /// <summary>
        /// The list exists from construction and Parse appends to it, so it is never null. An empty
        /// data array adds nothing.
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
            int result = base.Parse();
            if (result != ReturnCodeDef.Success)
            {
                return result;
            }

            var data = this.ResponseData["data"];

            for (int puzzleIndex = 0; puzzleIndex < data.Count; puzzleIndex++)
            {
                PuzzleDataList.Add(new PracticePuzzleData(data[puzzleIndex]));
            }
            return result;
        }
    }
}
