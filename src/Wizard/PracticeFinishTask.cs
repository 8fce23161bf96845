/*
 * Reports the end of a practice battle and keeps the server's answer. The caller fills the request
 * through SetParameter and the base task sends Params. Parse runs only after the base parse
 * succeeds, and it reads the finish detail from ResponseData into Data.PracticeFinish.data.
 */
namespace Wizard
{
    /// <summary>
    /// 練習バトル終了API: the practice battle's result (deck, win, evolutions, turns, opponent and
    /// its difficulty, format, own class); the answer's finish detail goes to Data.PracticeFinish.
    /// </summary>
    public class PracticeFinishTask : BaseTask
    {
        public class PracticeFinishTaskParam : BaseParam
        {
            public int deck_id;
            public int is_win;
            public int evolve_count;
            public int total_turn;
            public int enemy_class_id;
            public int difficulty;
            public int deck_format;
            public int class_id;
        }

        private readonly PracticeFinishTaskParam _param = new PracticeFinishTaskParam();

        public PracticeFinishTask()
        {
            type = ApiType.Type.PracticeFinish;
            // Params refers to _param itself, so values that SetParameter writes later reach the
            // request without Params being assigned again.
            Params = _param;
        }

        public void SetParameter(int deckId, int isWin, int evolveCount, int totalTurn, int enemyClassId, int difficulty, Format format, int classId)
        {
            _param.deck_id = deckId;
            _param.is_win = isWin;
            _param.evolve_count = evolveCount;
            _param.total_turn = totalTurn;
            _param.enemy_class_id = enemyClassId;
            _param.difficulty = difficulty;
            // The Format enum is sent as its integer value.
            _param.deck_format = (int)format;
            _param.class_id = classId;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            // On a failure code the method returns before reading anything, so
            // Data.PracticeFinish.data keeps whatever it held before.
            if (result != (int)Result.Success)
            {
                return result;
            }
            var detail = new PracticeFinishDetail();
            detail.Read(ResponseData);
            Data.PracticeFinish.data = detail;
            return result;
        }
    }
}
