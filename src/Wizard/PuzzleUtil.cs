namespace Wizard
{
    /// <summary>
    /// Starting a puzzle battle: which puzzle (and its group and difficulty) the battle sets up,
    /// and the move to the battle scene.
    /// </summary>
    public static class PuzzleUtil
    {
        //! The difficulty chosen for the puzzle being played.
        public static int Difficulty { get; private set; }

        public static void SetPracticePuzzleData(int groupId, PuzzleQuestData data, int difficulty, DataMgr.BattleType battleType)
        {
            DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
            dataMgr.PracticePuzzleGroupId = groupId;
            dataMgr.PuzzleQuestId = data.Id;
            dataMgr.m_BattleType = battleType;
            // The battle scene sets up a puzzle battle (GameMgr makes it for a puzzle) from the puzzle's deck.
            GameMgr.GetIns().IsPuzzleQuest = true;
            dataMgr.SetCurrentDeckData(data.PlayerDeck);
            // The leaders are the puzzle's two classes.
            dataMgr.SetPlayerCharaIdByClassId((int)data.PlayerClan, false);
            dataMgr.SetEnemyCharaId(dataMgr.GetCharaPrmByClassId((int)data.EnemyClan, false)?.chara_id ?? (int)data.EnemyClan);
            Difficulty = difficulty;
        }

        /// <summary>The server is told which puzzle starts (its finish reports on it), then the battle scene opens.</summary>
        public static void ChangeSceneToPracticePuzzle(PuzzleQuestData data)
        {
            PracticePuzzleBattleStartTask task = new PracticePuzzleBattleStartTask();
            task.SetParameter(data.Id);
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, result =>
            {
                UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
                param.IsShow_CardIntroduction = false;
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, param);
            }));
        }
    }
}
