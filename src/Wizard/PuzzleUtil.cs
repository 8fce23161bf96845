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
            Difficulty = difficulty;
        }

        public static void ChangeSceneToPracticePuzzle(PuzzleQuestData data)
        {
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            param.IsShow_CardIntroduction = false;
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, param);
        }
    }
}
