using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Wizard.Battle.Card;
using Wizard.Battle.Player;
using Wizard.Battle.Mulligan;
using Wizard.Battle.Phase;
using Wizard.Battle.Touch;
using Wizard.Battle.Tutorial;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The kinds of battle the program builds (tutorials, watching, recovery) run with their own
    /// parts: touch controls, mulligan controls, phase creators.
    /// </summary>
    public class BattleKindsTests : IDisposable
    {
        private readonly string _dataRoot = UnityEngine.Application.DataRoot;

        private readonly string _resourcesRoot = UnityEngine.Resources.ResourcesRoot;

        public void Dispose()
        {
            BattleManagerBase.GetIns()?.DisposeBattleGameObj();
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            UnityEngine.Resources.ResourcesRoot = _resourcesRoot;
        }

        /// <summary>Boots the program as the player does, with the game's resources read from src/.</summary>
        private static void Boot()
        {
            // A fresh boot: the boot waits for SetUp to make GameMgr, not for one an earlier start left.
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            var dir = AppContext.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
                dir = Path.GetDirectoryName(dir);
            UnityEngine.Resources.ResourcesRoot = Path.Combine(dir, "src", "Resources");
            var boot = new UnityEngine.GameObject("Boot").AddComponent<Cute.BootSystem>();
            Assert.True(PlayerLoopRunner.RunUntil(() => boot.IsBootFinished, 600));
            CardBasePrm.LoadMaster();
        }

        /// <summary>
        /// The battle scene shows the battle GameMgr holds and starts its phases, or the battle
        /// control starts its opening (BattleControl.Init).
        /// </summary>
        private static void ShowBattle(BattleManagerBase mgr, bool isOpeningByControl)
        {
            var battleLoad = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("BattleLoad")).AddComponent<SBattleLoad>();
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.isLoadEnd, 10));
            if (isOpeningByControl)
                mgr.StartOpening(1);
            else
                battleLoad.StartBattleScene();
        }

        /// <summary>Frames of the player loop with the battle's update, until done.</summary>
        private static bool Until(BattleManagerBase mgr, Func<bool> done)
        {
            for (int i = 0; i < 3000 && !done(); i++)
            {
                PlayerLoopRunner.RunFrames(1);
                mgr.Update(Time.deltaTime);
            }
            return done();
        }

        private static bool Starts(BattleManagerBase mgr, ITouchProcessor processor)
        {
            mgr.TouchControl.Exit();
            mgr.TouchControl.SetEnableTouch();
            mgr.TouchControl.StartTouchProcessor(processor);
            return mgr.TouchControl.HasTouchProcessor;
        }

        [Fact]
        public void ATutorialBattleTouchesThroughTheTutorialControlWhichLetsEvolveOnlyAtTheEvolveStep()
        {
            // The chapter 2 lesson as the scenario's end starts it: play two cards, then evolve.
            Boot();
            GameMgr.GetIns().SetTutorialBattleManager(GameMgr.TutorialBattleType.Chapter2);
            var mgr = (TutorialBattleMgrBase)BattleManagerBase.GetIns();
            Assert.IsType<TutorialTouchControl>(mgr.TouchControl);
            mgr.SetupTutorialBattle(true);
            ShowBattle(mgr, true);
            Assert.True(Until(mgr, () => mgr.CurrentPlayerAction != null && mgr.CurrentPlayerAction.actionType == TutorialAction.ActionType.PLAY && mgr.VfxMgr.IsEnd));
            var rider = mgr.BattlePlayer.HandCardList.First(c => c.CardId == 100011040);
            // The lesson's own hand card shows in the hand (the touch finds hand cards by their views).
            Assert.All(mgr.BattlePlayer.HandCardList, c => Assert.NotNull(c.BattleCardView));
            Assert.False(Starts(mgr, mgr.TouchControl.CreateEvolutionSimpleProcessor(rider)));

            foreach (var id in new[] { 100111010, 100011040 })
            {
                Assert.Equal(TutorialAction.ActionType.PLAY, mgr.CurrentPlayerAction.actionType);
                var card = mgr.BattlePlayer.HandCardList.First(c => c.CardId == id);
                mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(card, true));
                Assert.True(Until(mgr, () => mgr.CurrentPlayerAction.actionType != TutorialAction.ActionType.PLAY || !card.IsInHand));
            }
            Assert.True(Until(mgr, () => mgr.CurrentPlayerAction.actionType == TutorialAction.ActionType.EVOLVE_DRAG));
            Assert.True(Starts(mgr, mgr.TouchControl.CreateEvolutionSimpleProcessor(rider)));
        }

        [Fact]
        public void TheLessonWithTheMulliganHoldsPlaysWhileItsPopupIsOpen()
        {
            // Chapter 3 as the story's tutorial starter builds it; the test is the screen that
            // shows the lesson's popups and closes them.
            Boot();
            GameMgr.GetIns().SetTutorialBattleManager(GameMgr.TutorialBattleType.Chapter3);
            var mgr = (TutorialBattleMgrBase)BattleManagerBase.GetIns();
            Assert.IsType<TutorialWithMulliganTouchControl>(mgr.TouchControl);
            Action closePopup = null;
            mgr.PopupPresenter = (action, close) => closePopup = close;
            mgr.AutoDecidePlayerMulligan = true;
            // Set up as the battle scene does (SBattleLoad), opened as its battle control does.
            mgr.SetupTutorialBattle();
            ShowBattle(mgr, true);
            Assert.True(Until(mgr, () => closePopup != null && mgr.BattlePlayer.IsSelfTurn && mgr.VfxMgr.IsEnd));
            var goblin = mgr.BattlePlayer.HandCardList.First(c => c.CardId == 100011010);
            Func<PlayCardProcessor> play = () => new PlayCardProcessor(mgr, goblin, new System.Collections.Generic.List<SkillBase>(), mgr.Prediction, false);
            Assert.False(Starts(mgr, play()));
            closePopup();
            Assert.Equal(TutorialAction.ActionType.PLAY, mgr.CurrentPlayerAction.actionType);
            Assert.True(Starts(mgr, play()));
        }

        [Fact]
        public void AWatchedBattleSetsUpOnTheBattleSceneAndReachesTheWatchMulligan()
        {
            // A room watch as the program loads it: the watched players' decks in DataMgr
            // (Matching.StartBattleLoad), the battle scene sets the battle up, the battle control
            // starts the opening; the mulligan waits for the deal and both sides' mulligans.
            Boot();
            var game = GameMgr.GetIns();
            game.IsNetworkBattle = true;
            game.IsWatchBattle = true;
            game.SettingSelfInfo(new Dictionary<string, object> { { "viewerId", 11 } }, true);
            var deck = Enumerable.Repeat(100011010, 40).ToList();
            game.GetDataMgr().SetCurrentDeckData(deck);
            game.GetDataMgr().SetCurrentEnemyDeckData(deck);
            game.CreateBattleMgr();
            var mgr = (NetworkWatchBattleMgr)BattleManagerBase.GetIns();
            ShowBattle(mgr, true);
            Assert.NotNull(mgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI);
            Assert.True(Until(mgr, () => mgr.GetCurrentPhase() is WatchMulliganPhase && mgr.VfxMgr.IsEnd));
            var phase = (WatchMulliganPhase)mgr.GetCurrentPhase();
            Assert.IsType<WatchPlayerMulliganCtrl>(phase.MulliganMgr.PlayerMlgCtrl);
            Assert.IsType<WatchOpponentMulliganCtrl>(phase.MulliganMgr.OpponentMlgCtrl);

            // The deal, then the node's answer to the watcher's poll: both players' mulligans as
            // they relayed them (each with its hand after it), the room's owner shown as the player.
            mgr.OperateReceive.ReceiveDeal(null, null);
            Func<BattlePlayerBase, int, int, Dictionary<string, object>> ready = (side, vid, seq) => new Dictionary<string, object> {
                { "uri", "Ready" }, { "vid", vid }, { "seq", seq }, { NetworkBattleReceiver.KEY_SEQUENCE, seq },
                { "mulligan_cards", new List<object>() },
                { NetworkBattleReceiver.KEY_IDX_LIST_OPPO, side.HandCardList.Select(c => (object)c.Index).ToList() } };
            var watch = new Wizard.RoomMatch.WatchDataHandler(mgr, null, 0f);
            watch.OnBattleReceived(new Dictionary<string, object> { { "uri", "Watch" }, { "playlist", new List<object> { ready(mgr.BattleEnemy, 12, 1), ready(mgr.BattlePlayer, 11, 2) } } });
            Assert.True(Until(mgr, () => mgr.GetCurrentPhase() is WatchMainPhase));
            Assert.Equal(2, watch.GetCurrentSequenceNumber());
        }
    }
}
