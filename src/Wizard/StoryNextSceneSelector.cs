using UnityEngine;

using Wizard.Story;

namespace Wizard
{
    /// <summary>
    /// Where a story battle's result screen leads: a won battle goes on to the second half of the
    /// chapter's scenario, a lost one back to the chapter selection of the story. It also keeps
    /// whether the battles since the chapter selection opened were fought with a pre-built deck.
    /// </summary>
    public class StoryNextSceneSelector : INextSceneSelector
    {
        private static bool _isUsedPreBuildDeck;

        private bool _isWin;

        /// <summary>Whether a battle since the last reset was fought with a pre-built deck.</summary>
        public static bool IsUsedPreBuildDeck { get { return _isUsedPreBuildDeck; } }

        public static void ResetHistoryOfUsingPreBuildDeck()
        {
            _isUsedPreBuildDeck = false;
        }

        /// <summary>
        /// The result screen shows its own buttons; the selector only decides where they lead.
        /// </summary>
        public StoryNextSceneSelector(BattleResultUIController resultController)
        {
        }

        public void Setup(bool isWin, GameObject gameObject)
        {
            _isWin = isWin;
            if (Data.StoryInfo.IsPreBuildDeck)
            {
                _isUsedPreBuildDeck = true;
            }
        }

        public void Show()
        {
            var storyInfo = Data.SelectedStoryInfo;
            Data.StoryInfo.IsStoryBattleDone = true;
            if (storyInfo == null)
            {
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.StorySelectionWorld);
                return;
            }
            if (_isWin)
            {
                storyInfo.SetPart(ScenarioPart.SecondHalf);
                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Scenario2);
                return;
            }
            UIManager.GetInstance().ChangeViewScene(storyInfo.ChapterSelectionView);
        }
    }
}
