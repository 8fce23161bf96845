/*
 * Fetches one puzzle group. SetParameter sends the group id under the puzzle_master_id key. On
 * success, Parse reads the badge flag and builds a PuzzleQuestInfo from the whole data object.
 */
namespace Wizard
{
    public class PracticePuzzleListTask : BaseTask
    {
        public class PracticePuzzleListTaskParam : BaseParam
        {
            public int puzzle_master_id;
        }

        /// <summary>
        /// NEWバッジ表示状態か
        /// </summary>
        public bool IsDisplayBadge
        {
            get;
            private set;
        }

        /// <summary>
        /// パズル情報
        /// </summary>
        public PuzzleQuestInfo PuzzleQuestInfo
        {
            get;
            private set;
        }

        public PracticePuzzleListTask()
        {
            this.type = ApiType.Type.PracticePuzzleList;
        }

        public void SetParameter(int puzzleGroupId)
        {
            PracticePuzzleListTaskParam taskParam = new PracticePuzzleListTaskParam();
            taskParam.puzzle_master_id = puzzleGroupId;

            this.Params = taskParam;
        }

        /// <summary>
        /// Both properties are set only after a successful base parse. On failure they keep their
        /// earlier values, which are false and null on a new task.
        /// </summary>
        protected override int Parse()
        {
            var result = base.Parse();
            if (result != ReturnCodeDef.Success)
            {
                return result;
            }

            var data = this.ResponseData["data"];

            IsDisplayBadge = data["is_display_badge"].ToBoolean();


            PuzzleQuestInfo = new PuzzleQuestInfo(data);

            return result;
        }
    }
}
