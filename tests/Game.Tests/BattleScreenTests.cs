using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Card;
using Wizard.Battle.View.Vfx;
using Xunit;

namespace Game.Tests
{
    public class BattleScreenTests : IDisposable
    {
        private readonly string _resourcesRoot = Resources.ResourcesRoot;

        public void Dispose()
        {
            Input.SetMouseButton(0, false);
            BattleManagerBase.GetIns()?.DisposeBattleGameObj();
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            Resources.ResourcesRoot = _resourcesRoot;
        }

        /// <summary>
        /// Boots the program as the player does (its managers, GameMgr), with the game's resources
        /// (the card masters) read from src/, and sets up a solo battle against the AI played by
        /// the AI on both sides.
        /// </summary>
        private static SingleBattleMgr BootAndSetUpSoloBattle(Func<SingleBattleMgr> createMgr = null)
        {
            PlayerLoopRunner.Reset();
            Resources.ResourcesRoot = Path.GetDirectoryName(MasterDir());
            var boot = new GameObject("Boot").AddComponent<Cute.BootSystem>();
            Assert.True(PlayerLoopRunner.RunUntil(() => boot.IsBootFinished, 600));

            var decks = CardBasePrm.LoadDeckMaster(CardBasePrm.LoadMaster());
            var mgr = createMgr != null ? createMgr() : new SingleBattleMgr(20261214);
            mgr.SetupEnemyAI();
            var player = decks["practice_player_forest"];
            var enemy = decks["practice_enemy_royal"];
            mgr.SetupBattle(player.Clan, player.Cards, enemy.Clan, enemy.Cards, true);
            var data = GameMgr.GetIns().GetDataMgr();
            data.SetPlayerCharaIdByClassId((int)player.Clan, false);
            data.SetEnemyCharaId(data.GetCharaPrmByClassId((int)enemy.Clan, false).chara_id);
            mgr.AutoDecidePlayerMulligan = true;
            mgr.SetAutoPlay(true);
            return mgr;
        }

        /// <summary>
        /// The program boots as in the player (its managers, GameMgr), then a solo battle against
        /// the AI is shown on the battle scene: each side's hand and board views and every card's
        /// view follow the battle. The player's first played follower leaves the hand's view for
        /// the board's, and its play effect ends in the player loop; a follower's life shows the hits
        /// it takes, and a dead follower's view leaves the board.
        /// </summary>
        [Fact]
        public void APlayedCardsViewGoesFromTheHandToTheBoardInThePlayerLoop()
        {
            var mgr = BootAndSetUpSoloBattle();
            var battleLoad = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("BattleLoad")).AddComponent<SBattleLoad>();
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.isLoadEnd, 10));
            var playerView = mgr.BattlePlayer.BattleView;
            Assert.NotNull(playerView);
            Assert.All(mgr.BattlePlayer.AllCards, c => Assert.NotNull(c.BattleCardView));

            BattleCardBase played = null;
            Transform parentInHand = null;
            List<VfxBase> queuedBefore = null;
            mgr.BattlePlayer.OnPlayCard += (card, original, isOpen) =>
            {
                if (played == null && card.IsUnit)
                {
                    played = card;
                    parentInHand = card.BattleCardView.Transform.parent;
                    queuedBefore = mgr.VfxMgr.GetVfxList<VfxBase>();
                }
            };
            battleLoad.StartBattleScene();
            Assert.True(PlayerLoopRunner.RunUntil(() => played != null, 6000));
            Assert.Same(playerView.HandDeck.transform, parentInHand);
            // The play's effect is queued on the battle's effects (with the play) and moves the view
            // as it plays over frames.
            var playVfx = mgr.VfxMgr.GetVfxList<VfxBase>().Except(queuedBefore).ToList();
            Assert.NotEmpty(playVfx);
            Assert.Contains(playVfx, v => !v.IsEnd);
            Assert.True(PlayerLoopRunner.RunUntil(() => playVfx.All(v => v.IsEnd), 300));
            Assert.Same(playerView.SetDeck.transform, played.BattleCardView.Transform.parent);
            Assert.True(played.BattleCardView.GameObject.activeSelf);
            Assert.True(played.IsInplay);

            // The battle plays on: a follower that survives a hit shows its new life on its view.
            BattleCardBase damaged = null;
            Action<List<BattleCardBase>, List<BattleCardBase>, List<BattleCardBase.DamageResult>> onDamage = (targets, all, results) =>
                damaged = damaged ?? targets.FirstOrDefault(c => c.IsUnit && c.IsInplay && c.Life > 0 && c.Life < c.MaxLife);
            mgr.BattlePlayer.OnDamage += onDamage;
            mgr.BattleEnemy.OnDamage += onDamage;
            Assert.True(PlayerLoopRunner.RunUntil(() => damaged != null, 6000));
            Assert.True(PlayerLoopRunner.RunUntil(() => damaged.BattleCardView.CardTemplate.LifeLabelTemp.text == damaged.Life.ToString(), 300));
            // A follower that dies leaves the board's view for the cemetery.
            BattleCardBase dead = null;
            Action<BattleCardBase> onDestroy = c => dead = dead ?? (c.IsUnit && c.BattleCardView.Transform.parent == c.SelfBattlePlayer.BattleView.SetDeck.transform ? c : null);
            mgr.BattlePlayer.OnDestroy += onDestroy;
            mgr.BattleEnemy.OnDestroy += onDestroy;
            Assert.True(PlayerLoopRunner.RunUntil(() => dead != null, 6000));
            Assert.True(PlayerLoopRunner.RunUntil(() => !dead.BattleCardView.GameObject.activeSelf && dead.BattleCardView.Transform.parent == dead.SelfBattlePlayer.BattleView.CemeteryParent.transform, 300));

            // At the end the battle scene starts the result screen with the outcome.
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.m_BattleResultUI.IsResultOn, 20000));
            Assert.True(mgr.IsBattleEnd);
            Assert.True(battleLoad.m_BattleResultUI.gameObject.activeSelf);
        }

        /// <summary>
        /// The player's own turns on the battle screen, by the pointer as a finger moves it: a
        /// playable hand card dragged up is played (its view leaves the hand for the board, the PP
        /// drops); on a later turn a follower dragged onto an enemy it may attack hits it (its life
        /// drops); a follower tapped shows its detail, whose evolve button (confirmed) evolves it (its labels
        /// show the evolved attack and life); a hand card plays after the evolve and after a detail closed; an
        /// opponent's board card, apart from the player's, tapped shows its own detail; at each own turn
        /// every board card, either side's, stands face up at its board size showing its base cost.
        /// </summary>
        [Fact]
        public void ThePlayersTouchesPlayAttackAndEvolve()
        {
            // A deal that plays followers drawn after the first hand (a drawn card joins the hand's
            // view once the battle has loaded its resources).
            var mgr = BootAndSetUpSoloBattle(() => new SingleBattleMgr(3));
            mgr.SetAutoPlay(false);
            // The opponent's first hand, dealt before the battle's views.
            var enemyFirstHand = mgr.BattleEnemy.HandCardList.ToList();
            // The common effects (the card-move effect) load as the set-up scene loads them.
            GameMgr.GetIns().Init();
            var battleLoad = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("BattleLoad")).AddComponent<SBattleLoad>();
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.isLoadEnd, 10));
            battleLoad.StartBattleScene();
            var player = mgr.BattlePlayer;
            Func<BattleCardBase, Vector3> at = c => mgr.Camera.Camera.WorldToScreenPoint(c.BattleCardView.Transform.position);
            Action<Vector3, Vector3> drag = (from, to) =>
            {
                Input.mousePosition = from;
                Input.SetMouseButton(0, true);
                PlayerLoopRunner.RunFrames(3);
                Input.mousePosition = to;
                PlayerLoopRunner.RunFrames(8);
                Input.SetMouseButton(0, false);
            };
            Action<Vector3> tap = point =>
            {
                Input.mousePosition = point;
                Input.SetMouseButton(0, true);
                PlayerLoopRunner.RunFrames(2);
                Input.SetMouseButton(0, false);
            };
            Func<bool> idle = () => player.IsSelfTurn && mgr.VfxMgr.IsEnd && !mgr.TouchControl.HasTouchProcessor;
            // Each own turn: plays a follower by touch, if one can be, until the check holds.
            Func<Func<bool>, BattleCardBase> playUntil = done =>
            {
                BattleCardBase played = null;
                while (true)
                {
                    Assert.True(PlayerLoopRunner.RunUntil(idle, 3000));
                    // Each board card, either side's, stands face up at its board size (no hand's move left running on it)
                    // and shows its base cost, evolved or not.
                    Assert.All(player.InPlayCards.Concat(mgr.BattleEnemy.InPlayCards), c => Assert.True(c.BattleCardView.Transform.localScale == Vector3.one
                        && (c.BattleCardView.Transform.localRotation * Vector3.forward).z > 0f
                        && c.BattleCardView.CardTemplate.NormalCostLabelTemp.text == c.BaseParameter.Cost.ToString(), c.BaseParameter.CardName));
                    // Each hand card shows its name (NormalNameLabelTemp), not only once evolved; the opponent's first hand hides it
                    // (its label switched off) until played.
                    Assert.All(player.HandCardList, c => Assert.True(c.BattleCardView.CardTemplate.NormalNameLabelTemp.enabled
                        && c.BattleCardView.CardTemplate.NormalNameLabelTemp.text == c.BaseParameter.CardName, c.BaseParameter.CardName));
                    Assert.All(mgr.BattleEnemy.HandCardList.Intersect(enemyFirstHand), c => Assert.False(c.BattleCardView.CardTemplate.NormalNameLabelTemp.enabled, c.BaseParameter.CardName));
                    Assert.All(mgr.BattleEnemy.InPlayCards.Intersect(enemyFirstHand), c => Assert.True(c.BattleCardView.CardTemplate.NormalNameLabelTemp.enabled, c.BaseParameter.CardName));
                    if (done())
                        return played;
                    var card = player.HandCardList.FirstOrDefault(c => c.IsUnit && player.CanPlay(c) && !c.GetSelectTypeSkill(false).Any());
                    if (card != null)
                    {
                        int pp = player.Pp;
                        drag(at(card), at(card) + 250f * Vector3.up);
                        Assert.True(PlayerLoopRunner.RunUntil(() => card.IsInplay && idle(), 300));
                        Assert.Same(player.BattleView.SetDeck.transform, card.BattleCardView.Transform.parent);
                        Assert.True(player.Pp < pp);
                        played = played ?? card;
                        continue;
                    }
                    player.PlayerBattleView.TurnEndButtonUI.GetTurnEndButton().SendMessage("OnClick");
                    Assert.True(PlayerLoopRunner.RunUntil(() => !player.IsSelfTurn, 100));
                }
            };
            Assert.NotNull(playUntil(() => player.InPlayCards.Any()));

            BattleCardBase attacker = null, target = null;
            playUntil(() => (attacker = player.InPlayCards.FirstOrDefault(c => c.CanAttack())) != null && (target = mgr.BattleEnemy.ClassAndInPlayCardList
                .FirstOrDefault(c => c.BattleCardView != null && c.BattleCardView.GameObject != null && c.BattleCardView.GameObject.activeInHierarchy && attacker.CanAttackTo(c))) != null);
            int life = target.Life;
            drag(at(attacker), at(target));
            Assert.True(PlayerLoopRunner.RunUntil(() => target.Life < life && idle(), 300));

            BattleCardBase evolving = null;
            playUntil(() => (evolving = player.InPlayCards.FirstOrDefault(c => player.CanEvolve(c))) != null);
            tap(at(evolving));
            var detail = mgr.DetailMgr.DetailPanelControl;
            Assert.True(PlayerLoopRunner.RunUntil(() => detail.IsShow && detail._card == evolving && detail.EvolveButton.gameObject.activeSelf, 100));
            // The evolve is confirmed first (the setting's default): the dialog's first button.
            detail.EvolveButton.SendMessage("OnClick");
            PlayerLoopRunner.RunFrames(3);
            detail._evolutionConfirmation.ConfirmationButton.transform.parent.SendMessage("OnClick");
            Assert.True(PlayerLoopRunner.RunUntil(() => evolving.IsEvolution && idle(), 300));
            Assert.Equal(evolving.Atk.ToString(), evolving.BattleCardView.CardTemplate.AtkLabelTemp.text);
            // Hand cards play right after the evolve, and after a follower's detail is opened and closed by a tap elsewhere.
            int inPlay = player.InPlayCards.Count;
            playUntil(() => player.InPlayCards.Count > inPlay);
            tap(at(evolving));
            Assert.True(PlayerLoopRunner.RunUntil(() => detail.IsShow, 100));
            tap(new Vector3(5f, 5f, 0f));
            Assert.True(PlayerLoopRunner.RunUntil(() => !detail.IsShow, 100));
            inPlay = player.InPlayCards.Count;
            playUntil(() => player.InPlayCards.Count > inPlay);
            // An opponent's board card stands apart from the player's; tapped, it shows its own detail, with no evolve button.
            BattleCardBase enemyCard = null;
            playUntil(() => player.InPlayCards.Any() && (enemyCard = mgr.BattleEnemy.InPlayCards.FirstOrDefault(c => c.BattleCardView.GameObject.activeInHierarchy)) != null);
            Assert.All(player.InPlayCards, c => Assert.True(Vector3.Distance(at(c), at(enemyCard)) > 100f));
            tap(at(enemyCard));
            Assert.True(PlayerLoopRunner.RunUntil(() => detail.IsShow && detail._card == enemyCard, 100));
            Assert.False(detail.EvolveButton.gameObject.activeSelf);
        }

        /// <summary>
        /// The battle menu's retire: its confirmation closed by its close button returns to the battle, which
        /// goes on (the player's turn ended after it brings the next one); confirmed, it ends the player's
        /// battle as lost, and the battle goes on to its result (the menu's hand lock does not hold it).
        /// </summary>
        [Fact]
        public void TheMenusRetire_ClosedLeavesTheBattleGoingOn_ConfirmedEndsItInTheResult()
        {
            var mgr = BootAndSetUpSoloBattle();
            mgr.SetAutoPlay(false);
            // The common effects (the detail's select effect) load as the set-up scene loads them.
            GameMgr.GetIns().Init();
            var battleLoad = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("BattleLoad")).AddComponent<SBattleLoad>();
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.isLoadEnd, 10));
            battleLoad.StartBattleScene();
            var player = mgr.BattlePlayer;
            Assert.True(PlayerLoopRunner.RunUntil(() => player.IsSelfTurn && mgr.VfxMgr.IsEnd, 3000));
            Func<DialogBase> retire = () =>
            {
                mgr.BattleUIContainer.ButtonControl.OnPressMenuBtn();
                PlayerLoopRunner.RunFrames(3);
                UnityEngine.Object.FindObjectOfType<BattleMenuMgr>().transform.Find("_defaultMenuRoot/_retireButton").SendMessage("OnClick");
                PlayerLoopRunner.RunFrames(3);
                return UIManager.GetInstance().NowOpenDialog;
            };
            int turn = player.Turn;
            var dialog = retire();
            var close = dialog.transform.Find("_closeButton");
            Assert.True(close.gameObject.activeInHierarchy && dialog.transform.Find("button1").gameObject.activeInHierarchy);
            close.SendMessage("OnClick");
            Assert.True(PlayerLoopRunner.RunUntil(() => dialog == null, 100));
            player.PlayerBattleView.TurnEndButtonUI.GetTurnEndButton().SendMessage("OnClick");
            Assert.True(PlayerLoopRunner.RunUntil(() => player.IsSelfTurn && player.Turn == turn + 1 && mgr.VfxMgr.IsEnd, 3000));
            Assert.False(mgr.IsBattleEnd);
            // The menu that the closed confirmation reopened closed by its back button, a leader's detail opened (as a tap
            // on it opens it) closes with the retire: none stays over the result.
            UnityEngine.Object.FindObjectOfType<BattleMenuMgr>().transform.Find("_defaultMenuRoot/_backButton").SendMessage("OnClick");
            PlayerLoopRunner.RunFrames(3);
            var detail = mgr.DetailMgr.DetailPanelControl;
            player.PlayerBattleView.ShowDetailPanel(mgr, mgr.OperateMgr, mgr.BattleEnemy.Class, DetailPanelControl.ShowRequest.NORMAL);
            Assert.True(PlayerLoopRunner.RunUntil(() => detail.IsShow && detail._card == mgr.BattleEnemy.Class, 100));
            retire().transform.Find("button1").SendMessage("OnClick");
            Assert.True(PlayerLoopRunner.RunUntil(() => mgr.GetCurrentPhase() is Wizard.Battle.Phase.IResultPhase, 600));
            Assert.Equal(BattleManagerBase.BATTLE_RESULT_TYPE.LOSE, mgr.BattleResult);
            Assert.False(detail.IsShow);
        }

        /// <summary>A retire during the mulligan ends the battle at once (no turn starts), with no battle menu over the result.</summary>
        [Fact]
        public void TheMenusRetireDuringTheMulliganEndsTheBattleAtOnce()
        {
            var mgr = BootAndSetUpSoloBattle();
            mgr.AutoDecidePlayerMulligan = false;
            var battleLoad = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("BattleLoad")).AddComponent<SBattleLoad>();
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.isLoadEnd, 10));
            battleLoad.StartBattleScene();
            Assert.True(PlayerLoopRunner.RunUntil(() => mgr.GetCurrentPhase() is Wizard.Battle.Phase.MulliganPhase && mgr.VfxMgr.IsEnd, 3000));
            mgr.BattleUIContainer.ButtonControl.OnPressMenuBtn();
            PlayerLoopRunner.RunFrames(3);
            UnityEngine.Object.FindObjectOfType<BattleMenuMgr>().transform.Find("_defaultMenuRoot/_retireButton").SendMessage("OnClick");
            PlayerLoopRunner.RunFrames(3);
            UIManager.GetInstance().NowOpenDialog.transform.Find("button1").SendMessage("OnClick");
            Assert.True(PlayerLoopRunner.RunUntil(() => mgr.GetCurrentPhase() is Wizard.Battle.Phase.IResultPhase, 600));
            Assert.Equal(0, mgr.CurrentTurn);
            Assert.Null(UnityEngine.Object.FindObjectOfType<BattleMenuMgr>());
        }

        /// <summary>
        /// Two chained detail panels show the same follower while its header's bundle is still loading:
        /// the second panel's load restarts the first's, and both panels still show.
        /// </summary>
        [Fact]
        public void TwoChainedDetailPanelsShowTheSameCardWhileItsHeaderLoads()
        {
            var mgr = BootAndSetUpSoloBattle();
            mgr.SetAutoPlay(false);
            var battleLoad = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("BattleLoad")).AddComponent<SBattleLoad>();
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.isLoadEnd, 10));
            battleLoad.StartBattleScene();
            Assert.True(PlayerLoopRunner.RunUntil(() => mgr.BattlePlayer.IsSelfTurn && mgr.VfxMgr.IsEnd, 3000));
            var card = mgr.BattlePlayer.HandCardList.First(c => c.IsUnit);
            var resources = Cute.Toolbox.ResourcesManager;
            var path = resources.GetAssetTypePath(Wizard.CardMaster.GetInstanceForBattle().GetCardParameterFromId(card.BaseParameter.NormalCardId).ResourceCardId.ToString(), Cute.ResourcesManager.AssetLoadPathType.UnitCardMaterial);
            while (resources.IsLoadedAssetBundle(path))
                resources.RemoveAsset(path);
            var detail = mgr.DetailMgr.DetailPanelControl;
            detail.CreateNextPanel();
            detail.ShowList(mgr, mgr.OperateMgr, new List<BattleCardBase> { card, card }, DetailPanelControl.ShowRequest.NORMAL, null);
            Assert.True(PlayerLoopRunner.RunUntil(() => detail.IsShow && detail._card == card, 100));
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<DetailPanelControl>().Count(d => d.IsShow && d._card == card));
        }

        /// <summary>
        /// The status panels on the battle scene show the PP that the rules keep: it grows each turn
        /// and the cards played spend it. The player's panel in the scene holds a PP sprite for each
        /// point up to the rules' maximum; those up to the turn's maximum show, lit up to the PP.
        /// </summary>
        [Fact]
        public void TheStatusPanelsShowThePpOfEachTurn()
        {
            var mgr = BootAndSetUpSoloBattle();
            mgr.SetAutoPlay(false);
            var battleLoad = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("BattleLoad")).AddComponent<SBattleLoad>();
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.isLoadEnd, 10));
            battleLoad.StartBattleScene();
            var player = mgr.BattlePlayer;
            var enemy = mgr.BattleEnemy;
            var panel = player.BattleView.StatusParentPanel.transform;
            Func<Transform, string, string> label = (p, n) => p.Find(n).GetComponent<UILabel>().text;
            var sprites = Enumerable.Range(0, Wizard.Battle.Player.BattlePlayerBase.PP_MAX).Select(i => panel.Find("PPList" + i).GetComponent<UISprite>()).ToList();
            for (int turn = 1; turn <= 3; turn++)
            {
                Assert.True(PlayerLoopRunner.RunUntil(() => player.IsSelfTurn && player.Turn == turn && mgr.VfxMgr.IsEnd, 3000));
                Assert.Equal(turn.ToString(), label(panel, "PPLabel"));
                Assert.Equal(turn.ToString(), label(panel, "PPMaxLabel"));
                Assert.Equal(Enumerable.Range(0, 10).Select(i => i < turn ? 1f : 0f), sprites.Select(s => s.alpha));
                Assert.Equal(turn, sprites.Count(s => s.spriteName == "battle_icon_cost_on"));
                player.PlayerBattleView.TurnEndButtonUI.GetTurnEndButton().SendMessage("OnClick");
            }
            // The AI spent PP on its cards in its turn; its panel shows what is left.
            Assert.True(PlayerLoopRunner.RunUntil(() => player.IsSelfTurn && player.Turn == 4 && mgr.VfxMgr.IsEnd, 3000));
            Assert.True(enemy.Pp < enemy.PpTotal);
            Assert.Equal(enemy.Pp.ToString(), label(enemy.BattleView.StatusParentPanel.transform, "PPLabel"));
        }

        /// <summary>
        /// A card the player draws on the battle screen plays its side's draw effect
        /// (BattlePlayerVfxCreatorBase): the card is on draw while it moves out, then it joins the
        /// hand's view showing its attack and life.
        /// </summary>
        [Fact]
        public void ThePlayersDrawPlaysItsSidesDrawEffect()
        {
            // The battle is made as the program makes it (its resource manager loads the drawn cards).
            var mgr = BootAndSetUpSoloBattle(() => new SingleBattleMgr(new Wizard.BattleMgr.StandardBattleMgrContentsCreator(null, null)));
            mgr.SetAutoPlay(false);
            var battleLoad = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("BattleLoad")).AddComponent<SBattleLoad>();
            Assert.True(PlayerLoopRunner.RunUntil(() => battleLoad.isLoadEnd, 10));
            var player = mgr.BattlePlayer;
            BattleCardBase drawn = null;
            var isOnDraw = false;
            player.OnDrawCards += (before, count, cards, side, isOpen) =>
            {
                if (drawn == null && (drawn = cards.FirstOrDefault(c => c.IsUnit)) != null)
                    isOnDraw = drawn.IsOnDraw;
            };
            battleLoad.StartBattleScene();
            while (drawn == null)
            {
                Assert.True(PlayerLoopRunner.RunUntil(() => player.IsSelfTurn && mgr.VfxMgr.IsEnd, 3000));
                if (drawn == null)
                {
                    player.PlayerBattleView.TurnEndButtonUI.GetTurnEndButton().SendMessage("OnClick");
                    Assert.True(PlayerLoopRunner.RunUntil(() => !player.IsSelfTurn, 100));
                }
            }
            Assert.True(isOnDraw);
            Assert.True(PlayerLoopRunner.RunUntil(() => mgr.VfxMgr.IsEnd && !drawn.IsOnDraw, 3000));
            Assert.Same(player.BattleView.HandDeck.transform, drawn.BattleCardView.Transform.parent);
            Assert.Equal(drawn.Atk.ToString(), drawn.BattleCardView.CardTemplate.AtkLabelTemp.text);
            Assert.Equal(drawn.Life.ToString(), drawn.BattleCardView.CardTemplate.LifeLabelTemp.text);
        }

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
            var mgr = BootAndSetUpSoloBattle();
            var battleLoad = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("BattleLoad")).AddComponent<SBattleLoad>();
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

            Assert.Equal(3, order.Count);
            Assert.False(mgr.VfxMgr.IsEnd);
            Assert.Equal(0, mgr.CurrentTurn);

            callback.Callback();
            Assert.True(PlayerLoopRunner.RunUntil(() => order.Count == 4, 5));
            Assert.Equal("after callback", order[3]);
            Assert.True(PlayerLoopRunner.RunUntil(() => mgr.CurrentTurn >= 2, 3000));
        }
    }
}
