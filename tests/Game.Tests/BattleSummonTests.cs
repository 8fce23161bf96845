using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Card;
using Xunit;

namespace Game.Tests
{
    public class BattleSummonTests : IDisposable
    {
        private readonly string _resourcesRoot = Resources.ResourcesRoot;

        public void Dispose()
        {
            BattleManagerBase.GetIns()?.DisposeBattleGameObj();
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            Resources.ResourcesRoot = _resourcesRoot;
        }

        private static string SrcDir()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.sln")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "src");
        }

        /// <summary>
        /// A solo battle on the battle scene in the player loop, waiting for the player's first
        /// move: tokens a skill summons get their views, which land on the board through the
        /// summon effects (orb, landing, voice) and show there once the effects have ended.
        /// </summary>
        [Fact]
        public void SummonedTokensLandOnTheBoardThroughTheSummonEffectsInThePlayerLoop()
        {
            PlayerLoopRunner.Reset();
            Resources.ResourcesRoot = Path.Combine(SrcDir(), "Resources");
            var boot = new GameObject("Boot").AddComponent<Cute.BootSystem>();
            Assert.True(PlayerLoopRunner.RunUntil(() => boot.IsBootFinished, 600));
            var decks = CardBasePrm.LoadDeckMaster(CardBasePrm.LoadMaster());
            var mgr = new SingleBattleMgr(7);
            mgr.SetupEnemyAI();
            mgr.SetupBattle(decks["practice_player_forest"].Clan, decks["practice_player_forest"].Cards,
                decks["practice_enemy_royal"].Clan, decks["practice_enemy_royal"].Cards, true);
            mgr.AutoDecidePlayerMulligan = true;
            var battleLoad = new GameObject("BattleLoad").AddComponent<SBattleLoad>();
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.isLoadEnd, 10));
            battleLoad.StartBattleScene();
            var player = mgr.BattlePlayer;
            Assert.True(PlayerLoopRunner.RunUntil(() => player.IsSelfTurn && mgr.VfxMgr.IsEnd, 3000));

            var tokens = new[] { player.CreateNextIndexCard(900011010), player.CreateNextIndexCard(900011010) };
            player.Summon(tokens, mgr.SkillProcessor);
            mgr.SkillProcessor.Run();

            var views = tokens.Select(t => t.BattleCardView).ToList();
            Assert.All(views, v => Assert.NotNull(v));
            Assert.False(mgr.VfxMgr.IsEnd);
            Assert.True(PlayerLoopRunner.RunUntil(() => mgr.VfxMgr.IsEnd, 600));
            Assert.All(views, v =>
            {
                Assert.True(v.GameObject.activeSelf);
                Assert.False(v.isHiddenFromInPlayView);
                Assert.Same(player.BattleView.SetDeck.transform, v.Transform.parent);
            });
            Assert.All(tokens, t => Assert.True(t.IsInplay));
        }
    }
}
