/*
 * Runs the dragon class tutorial battle headlessly. It finds the Resources folder above the test
 * binaries, boots the game, lets the game manager install the tutorial battle manager, loads the
 * battle scene object and starts the opening. Each wait pairs one player-loop frame with one
 * manager update until the scripted state is reached. Two hand cards are then played in order
 * before the enemy's life is checked. Dispose tears down the battle, player loop and game manager
 * and restores the resources root, so each test starts fresh.
 */
using System;
using System.IO;
using System.Linq;
using Wizard.Battle.Card;
using Wizard.Battle.Tutorial;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A class tutorial chapter's battle, as the story's end processing builds it.</summary>
    public class ClassTutorialTests : IDisposable
    {
        private readonly string _resourcesRoot = UnityEngine.Resources.ResourcesRoot;

        public void Dispose()
        {
            BattleManagerBase.GetIns()?.DisposeBattleGameObj();
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            // Puts back the root captured when the test object was built, since the test
            // overwrites it.
            UnityEngine.Resources.ResourcesRoot = _resourcesRoot;
        }

        /// <summary>
        /// Runs at most 3000 frame-and-update passes and returns the condition's final value, so a
        /// stalled battle fails the assertion instead of looping forever.
        /// </summary>
        private static bool Until(BattleManagerBase mgr, Func<bool> done)
        {
            for (int i = 0; i < 3000 && !done(); i++)
            {
                PlayerLoopRunner.RunFrames(1);
                mgr.Update(Time.deltaTime);
            }
            return done();
        }

        [Fact]
        public void TheDragonTutorialOpensWithThePlayerSecondAndItsFirstTurnPlaysAsScripted()
        {
            // Clearing here as well as in Dispose keeps state left by an earlier test out of this
            // run.
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            var dir = AppContext.BaseDirectory;
            // Climbs parent directories until one holds src/Resources/Master.
            while (!Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
                dir = Path.GetDirectoryName(dir);
            UnityEngine.Resources.ResourcesRoot = Path.Combine(dir, "src", "Resources");
            var boot = new GameObject("Boot").AddComponent<Cute.BootSystem>();
            Assert.True(PlayerLoopRunner.RunUntil(() => boot.IsBootFinished, 600));
            CardBasePrm.LoadMaster();
            GameMgr.GetIns().SetClassTutorialBattleManager(CardBasePrm.ClanType.DRAGON);
            // The cast relies on the previous call having installed a tutorial battle manager as
            // the global instance.
            var mgr = (TutorialBattleMgrBase)BattleManagerBase.GetIns();
            // Set up and opened as the battle scene and its control do (SBattleLoad, BattleControl).
            mgr.SetupTutorialBattle();
            var battleLoad = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("BattleLoad")).AddComponent<SBattleLoad>();
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.isLoadEnd, 10));
            mgr.StartOpening(1);
            Assert.True(Until(mgr, () => mgr.BattlePlayer.IsSelfTurn && mgr.CurrentPlayerAction?.actionType == TutorialAction.ActionType.PLAY && mgr.VfxMgr.IsEnd));
            // The player goes second: the enemy's scripted first turn has played its serpent.
            Assert.False(mgr.IsFirst);
            Assert.All(mgr.BattlePlayer.HandCardList, c => Assert.NotNull(c.BattleCardView));
            Assert.Contains(mgr.BattleEnemy.InPlayCards, c => c.CardId == 100011050);
            foreach (var id in new[] { 100411010, 100414010 })
            {
                var card = mgr.BattlePlayer.HandCardList.First(c => c.CardId == id);
                // Registering the play as a sequential effect makes VfxMgr.IsEnd wait for it
                // before the next card is played.
                mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(card, true));
                Assert.True(Until(mgr, () => !card.IsInHand && mgr.VfxMgr.IsEnd));
            }
            Assert.Equal(4, mgr.BattleEnemy.Class.Life);
        }
    }
}
