/*
 * Starts a practice puzzle battle by sending the puzzle id set through SetParameter. There is no
 * Parse override, so BaseTask handles the response entirely.
 */
namespace Wizard
{
    public class PracticePuzzleBattleStartTask : BaseTask
    {
        public PracticePuzzleBattleStartTask()
        {
            this.type = ApiType.Type.PracticePuzzleBattleStart;
        }

        public void SetParameter(int puzzleId)
        {
            PracticePuzzleBattleStartTaskTaskParam param = new PracticePuzzleBattleStartTaskTaskParam();
            param.puzzle_id = puzzleId;

            this.Params = param;
        }

        public class PracticePuzzleBattleStartTaskTaskParam : BaseParam
        {
            public int puzzle_id;
        }
    }
}
