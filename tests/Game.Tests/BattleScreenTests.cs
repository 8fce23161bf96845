using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Wizard.Battle.Card;
using Wizard.Battle.View.Vfx;
using Xunit;

namespace Game.Tests
{
    // Note: the battle rules don't give cards and players their views yet (no
    // BattleCardBase.BattleCardView, no BattlePlayerBase.BattleView), so a played card can't be
    // followed from the hand view to the board here; this test runs the battle screen's effects
    // through the battle in the player loop instead.
    public class BattleScreenTests
    {
        private static string MasterDir()
        {
            var dir = AppContext.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
                dir = Path.GetDirectoryName(dir);
            Assert.NotNull(dir);
            return Path.Combine(dir, "src", "Resources", "Master");
        }

        /// <summary>
        /// The battle scene (SBattleLoad) loads once the battle is set up, then plays its effects
        /// frame by frame in the player loop: a loading step holds the main effect back, a delayed
        /// setup runs when its turn comes, a sequence waits for the slowest effect of a parallel
        /// player, a callback wait holds everything after it (the phases too) until it is called,
        /// and the battle then plays on to its second turn.
        /// </summary>
        [Fact]
        public void BattleEffectsRunOverFramesInThePlayerLoopAndEnd()
        {
            PlayerLoopRunner.Reset();
            var cards = CardBasePrm.ParseMaster(File.ReadAllText(Path.Combine(MasterDir(), "battle_card_master.txt")));
            var decks = CardBasePrm.ParseDeckMaster(File.ReadAllText(Path.Combine(MasterDir(), "battle_deck_master.txt")), cards);

            var mgr = new SingleBattleMgr(20261214);
            mgr.SetupEnemyAI();
            var player = decks["practice_player_forest"];
            var enemy = decks["practice_enemy_royal"];
            mgr.SetupBattle(player.Clan, player.Cards, enemy.Clan, enemy.Cards, true);
            mgr.AutoDecidePlayerMulligan = true;
            mgr.SetAutoPlay(true);

            var battleLoad = new GameObject("BattleLoad").AddComponent<SBattleLoad>();
            var loaded = false;
            battleLoad.OnEndWaitCallBack += () => loaded = true;
            battleLoad.WaitCallBack();
            Assert.True(PlayerLoopRunner.RunUntil(() => loaded, 10));
            Assert.True(battleLoad.isLoadEnd);
            Assert.Same(battleLoad, mgr.SBattleLoad);
            Assert.Same(battleLoad.m_BattleCamera, mgr.Camera);
            Assert.NotNull(mgr.Camera.Camera);

            var order = new List<string>();
            var callback = new WaitCallbackVfx();
            mgr.VfxMgr.RegisterSequentialVfx(VfxWithLoading.Create(WaitVfx.Create(0.5f), InstantVfx.Create(() => order.Add("main"))));
            mgr.VfxMgr.RegisterSequentialVfx(new DelaySetupVfx(() => { order.Add("setup"); return WaitVfx.Create(0.2f); }));
            // A parallel player ends with its slowest child; the sequence moves on after it.
            mgr.VfxMgr.RegisterSequentialVfx(SequentialVfxPlayer.Create(
                ParallelVfxPlayer.Create(WaitVfx.Create(0.1f), WaitVfx.Create(0.3f)),
                InstantVfx.Create(() => order.Add("after parallel"))));
            mgr.VfxMgr.RegisterSequentialVfx(callback);
            mgr.VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() => order.Add("after callback")));
            battleLoad.StartBattleScene();

            // 0.5 s of loading is 15 frames at 30 frames a second.
            PlayerLoopRunner.RunFrames(10);
            Assert.Empty(order);
            Assert.True(PlayerLoopRunner.RunUntil(() => order.Count == 2, 20));
            Assert.Equal(new[] { "main", "setup" }, order);

            // The 0.2 s of the delayed setup and the 0.3 s of the slower parallel child.
            PlayerLoopRunner.RunFrames(8);
            Assert.Equal(2, order.Count);
            Assert.True(PlayerLoopRunner.RunUntil(() => order.Count == 3, 10));
            Assert.Equal("after parallel", order[2]);

            PlayerLoopRunner.RunFrames(100);
            Assert.Equal(3, order.Count);
            Assert.False(mgr.VfxMgr.IsEnd);
            Assert.Equal(0, mgr.CurrentTurn);

            callback.Callback();
            Assert.True(PlayerLoopRunner.RunUntil(() => order.Count == 4, 5));
            Assert.Equal("after callback", order[3]);
            Assert.True(PlayerLoopRunner.RunUntil(() => mgr.CurrentTurn >= 2, 3000));
            PlayerLoopRunner.Reset();
        }
    }
}
