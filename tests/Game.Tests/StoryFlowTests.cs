using System.Linq;
using UnityEngine;
using Wizard;
using Xunit;

namespace Game.Tests
{
    /// <summary>Where a story battle's result goes on to.</summary>
    [Collection("PlayerPrefs")]
    public class StoryFlowTests
    {
        /// <summary>
        /// Chapter 2's battle won (the enemy leader felled): its chapter has no second half, so the
        /// result's home button goes back to the chapter selection, made anew with each shown chapter
        /// once (chapter 1, not read here), and chapter 2 cleared (the result reported it), not to
        /// its first half again.
        /// </summary>
        [Fact]
        public void WonStoryBattle_WithNoSecondHalf_GoesBackToItsChaptersCleared()
        {
            StoryTests.InChapterSelection((ui, info) =>
            {
                var load = new LoadTask();
                load.SetParameter();
                Cute.Toolbox.NetworkManager.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(load));
                Assert.True(StoryTests.RunFramesUntil(() => load.IsResultSuccess));
                StoryTests.OpenChapter2Battle(ui, info);
                Assert.False(info.ExistsSecondHalfStory);
                var mgr = BattleManagerBase.GetIns();
                Assert.True(StoryTests.Step(() => mgr.GetCurrentPhase() is Wizard.Battle.Phase.MulliganPhase));
                PlayerLoopRunner.Step();
                mgr.BattleUIContainer.transform.Find("MulliganDecideButton").gameObject.SendMessage("OnClick");
                Assert.True(StoryTests.Step(() => mgr.BattlePlayer.IsSelfTurn && mgr.VfxMgr.IsEnd));
                mgr.BattleEnemy.Class.Damage(20);
                mgr.CheckBattleEnd();
                Assert.Equal(BattleManagerBase.BATTLE_RESULT_TYPE.WIN, mgr.BattleResult);

                BattleResultUIController result = Object.FindObjectsOfType<BattleResultUIController>(true).Single();
                // Set up (hidden, its click joined), then shown with no retry.
                Assert.True(StoryTests.Step(() => result.HomeBtnObj.GetComponent<UIEventListener>()?.onClick != null
                    && result.HomeBtnObj.gameObject.activeInHierarchy && !result.RetryBtnObj.gameObject.activeInHierarchy));
                result.HomeBtnObj.gameObject.SendMessage("OnClick");
                Assert.True(StoryTests.Step(() => ui.IsCurrentScene(UIManager.ViewScene.StoryChapterSelectionFlowChart)));
                Assert.True(StoryTests.Step(() => Data.StoryInfo.ChapterDataList.Any(x => x.ChapterId == "2" && x.IsCleared)));
                Assert.True(StoryTests.RunFramesUntil(() => GameObject.Find("Chapter 1") != null));
                Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Chapter 1" && t.parent.name == "_grid");
            });
        }
    }
}
