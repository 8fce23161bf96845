using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Card;
using Wizard.Battle.Player;
using Wizard.Battle.View.Vfx;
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
        /// A solo battle on the battle scene in the player loop, waiting for the player's first move.
        /// </summary>
        private static SingleBattleMgr StartBattleOnTheBattleScene(string playerDeck = "practice_player_forest")
        {
            PlayerLoopRunner.Reset();
            Resources.ResourcesRoot = Path.Combine(SrcDir(), "Resources");
            var boot = new GameObject("Boot").AddComponent<Cute.BootSystem>();
            Assert.True(PlayerLoopRunner.RunUntil(() => boot.IsBootFinished, 600));
            var decks = CardBasePrm.LoadDeckMaster(CardBasePrm.LoadMaster());
            var mgr = new SingleBattleMgr(7);
            mgr.SetupEnemyAI();
            mgr.SetupBattle(decks[playerDeck].Clan, decks[playerDeck].Cards,
                decks["practice_enemy_royal"].Clan, decks["practice_enemy_royal"].Cards, true);
            mgr.AutoDecidePlayerMulligan = true;
            var battleLoad = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("BattleLoad")).AddComponent<SBattleLoad>();
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.isLoadEnd, 10));
            battleLoad.StartBattleScene();
            Assert.True(PlayerLoopRunner.RunUntil(() => mgr.BattlePlayer.IsSelfTurn && mgr.VfxMgr.IsEnd, 3000));
            return mgr;
        }

        /// <summary>
        /// Tokens a skill summons get their views, which land on the board through the summon
        /// effects (orb, landing, voice) and show there once the effects have ended.
        /// </summary>
        [Fact]
        public void SummonedTokensLandOnTheBoardThroughTheSummonEffectsInThePlayerLoop()
        {
            var mgr = StartBattleOnTheBattleScene();
            var player = mgr.BattlePlayer;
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

        /// <summary>
        /// A countdown amulet (Siege Engine, 2) destroyed at its owner's second turn start leaves the board's view.
        /// </summary>
        [Fact]
        public void ACountdownAmuletAtZeroLeavesTheBoardsView()
        {
            var mgr = StartBattleOnTheBattleScene();
            var player = mgr.BattlePlayer;
            var siege = player.CreateNextIndexCard(100211070);
            player.Summon(new[] { siege }, mgr.SkillProcessor);
            mgr.SkillProcessor.Run();
            for (int i = 0; i < 2; i++)
            {
                Assert.True(PlayerLoopRunner.RunUntil(() => mgr.VfxMgr.IsEnd, 600));
                mgr.TurnEnd();
                Assert.True(PlayerLoopRunner.RunUntil(() => (player.IsSelfTurn || mgr.IsBattleEnd) && mgr.VfxMgr.IsEnd, 3000));
            }
            Assert.True(siege.IsDead);
            Assert.False(siege.BattleCardView.GameObject.activeSelf);
            Assert.Same(player.BattleView.CemeteryParent.transform, siege.BattleCardView.Transform.parent);
        }

        /// <summary>
        /// Order Knight played for its accelerate cost is cast as its spell: the card's view shows the spell's cast, not a follower landing on the board.
        /// </summary>
        [Fact]
        public void AnAcceleratedCardShowsAsItsSpellNotOnTheBoard()
        {
            var mgr = StartBattleOnTheBattleScene("starter_royal");
            var player = mgr.BattlePlayer;
            var knight = player.AllCards.First(c => c.BaseParameter.CardId == 100211120);
            if (player.DeckCardList.Remove(knight))
                player.MoveToHand(knight);
            mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(knight, true));
            Assert.True(PlayerLoopRunner.RunUntil(() => mgr.VfxMgr.IsEnd, 600));
            Assert.Contains(player.CemeteryList, c => c.BaseParameter.CardId == 900211010);
            Assert.False(knight.BattleCardView.GameObject.activeSelf);
            Assert.NotSame(player.BattleView.SetDeck.transform, knight.BattleCardView.Transform.parent);
        }

        /// <summary>
        /// A summon of a list onto a board with one free place, shown as the leader's destruction
        /// shows its tokens (StartPickMultiCardVfx after the summon's loading): the first token lands
        /// on the board, the others land beside it in the overflow and are removed.
        /// </summary>
        [Fact]
        public void ASummonOfAListShowsItsOverflowBesideTheBoardAndRemovesIt()
        {
            var mgr = StartBattleOnTheBattleScene();
            var player = mgr.BattlePlayer;
            player.Summon(Enumerable.Range(0, 4).Select(_ => player.CreateNextIndexCard(900011010)).ToList(), mgr.SkillProcessor);
            Assert.True(PlayerLoopRunner.RunUntil(() => mgr.VfxMgr.IsEnd, 600));
            var tokens = Enumerable.Range(0, 3).Select(_ => player.CreateNextIndexCard(900011010)).ToList();
            var list = new SkillBaseSummon.SummonedCardsList();
            tokens.ForEach(t => list.AddCardToSummonedCards(t));

            var summon = player.CardManagement(null, mgr.SkillProcessor, BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false, null, null, null,
                new BattlePlayerBase.SummonInfo(player.IsPlayer, list, SkillBaseSummon.SUMMON_TYPE.TOKEN, false, false)) as VfxWithLoadingSequential;
            var show = VfxWithLoadingSequential.Create();
            show.RegisterToMainVfx(new StartPickMultiCardVfx(list, mgr.BattleResourceMgr, player.IsPlayer, true));
            show.RegisterVfxWithLoading(summon);
            mgr.VfxMgr.RegisterSequentialVfx(show);

            Assert.True(PlayerLoopRunner.RunUntil(() => show.IsEnd && mgr.VfxMgr.IsEnd, 600));
            Assert.True(tokens[0].IsInplay);
            Assert.True(tokens[0].BattleCardView.GameObject.activeSelf);
            Assert.Same(player.BattleView.SetDeck.transform, tokens[0].BattleCardView.Transform.parent);
            Assert.All(tokens.Skip(1), t =>
            {
                Assert.False(t.IsInplay);
                Assert.False(t.BattleCardView.GameObject.activeSelf);
                Assert.Same(player.BattleView.CemeteryParent.transform, t.BattleCardView.Transform.parent);
            });
        }
    }
}
