using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.Battle.Card;
using Wizard.Battle.Player;
using Xunit;

namespace Game.Tests
{
    [Collection("PlayerPrefs")]
    public class RecoveryTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly string _oldRoot = Application.DataRoot;

        public RecoveryTests()
        {
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            Application.DataRoot = Path.Combine(Path.GetTempPath(), "recovery-" + Guid.NewGuid().ToString("N"));
            PlayerPrefs.Reload();
            string dir = AppContext.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            Resources.ResourcesRoot = Path.Combine(dir, "src", "Resources");
            PlayerLoopRunner.Reset();
        }

        public void Dispose()
        {
            BattleManagerBase.GetIns()?.DisposeBattleGameObj();
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            Wizard.PlayerStaticData.UserName = "";
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            Application.DataRoot = _oldRoot;
            PlayerPrefs.Reload();
            Resources.ResourcesRoot = null;
            _server.Stop();
        }

        private static void Step(Func<bool> done, int steps = 30000)
        {
            for (int step = 0; !done() && step < steps; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out");
        }

        /// <summary>The texts shown by the dialogs the start went through.</summary>
        private static readonly System.Collections.Generic.List<string> Texts = new System.Collections.Generic.List<string>();

        private static string DialogTitle()
        {
            DialogBase dialog = UIManager.GetInstance().NowOpenDialog;
            return dialog == null ? null : dialog.transform.Find("_titleLabel").GetComponent<UILabel>().text;
        }

        /// <summary>
        /// Starts the program and goes through the title's dialogs (sign-up on the first start)
        /// until the home screen opens (or a battle is made, when the start goes back to one).
        /// </summary>
        private static void Boot(bool toBattle)
        {
            new GameObject("CommonBackGround").AddComponent<Wizard.CommonBackGround>();
            new GameObject("BootSystem").AddComponent<BootSystem>();
            Step(() => GameObject.Find("BtnTouchStart") != null);
            Step(() =>
            {
                GameObject.Find("BtnTouchStart").SendMessage("OnClick");
                return UIManager.GetInstance().NowOpenDialog != null;
            });
            while (toBattle ? BattleManagerBase.GetIns() == null
                : !UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.MyPage) || UIManager.GetInstance().NowOpenDialog != null)
            {
                Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.MyPage) || UIManager.GetInstance().NowOpenDialog != null
                    || BattleManagerBase.GetIns() != null);
                DialogBase dialog = UIManager.GetInstance().NowOpenDialog;
                string title = DialogTitle();
                if (dialog == null)
                {
                    break;
                }
                UILabel text = dialog.transform.Find("_textLabel").GetComponent<UILabel>();
                Texts.Add(text.gameObject.activeInHierarchy ? text.text : "");
                if (title == "Title_0001")
                {
                    dialog.InputAreaObjs.GetComponent<UIInput>().value = "Taro";
                }
                dialog.transform.Find(title == "Account_0082" ? "button2" : "button1").gameObject.SendMessage("OnClick");
                Step(() => dialog == null || !dialog.IsOpen());
            }
        }

        /// <summary>
        /// The recovery job: a practice battle started from the home screen records its setup and
        /// operations; the player gives a card back at the mulligan (a tap), plays and attacks over
        /// turns until followers of both sides have died, and the program stops there (a quit). At
        /// the next start the title offers to go back to the battle; taking it rebuilds the battle
        /// from the recovery file, which resumes on the same turn with the same hands, boards and
        /// cards shown (the dead not at all, the others with their attack and life, board cards with their base cost, face
        /// up at their own places, each opening its detail on a tap, no mulligan screen), takes the player's touch (a card dragged up is played) and records on into the
        /// recovery file.
        /// </summary>
        [Fact]
        public void APracticeBattleLeftByAQuitIsResumedAtTheNextStart()
        {
            var mgr = StartPractice();
            var back = mgr.BattlePlayer.HandCardList[0];
            Touch(mgr, back, Vector3.zero);
            Assert.Contains(back, mgr.MulliganSwapCards);
            mgr.BattleUIContainer.transform.Find("MulliganDecideButton").gameObject.SendMessage("OnClick");
            // The player's turns: a card is played if one can be, each follower that may attacks
            // an enemy follower (else the leader), and the turn is ended; the program stops when a
            // turn of the player has begun with followers of both sides dead (or past the eighth
            // turn: the AI may win the board, then the battle) and a card that picks no target in hand.
            Func<BattlePlayerBase, bool> lost = side => side.CemeteryList.Any(c => c.IsUnit);
            Func<BattleCardBase, bool> free = c => c.SelfBattlePlayer.CanPlay(c) && !c.GetSelectTypeSkill(false).Any();
            while (true)
            {
                Step(() => mgr.IsBattleEnd || mgr.BattlePlayer.IsSelfTurn && mgr.VfxMgr.IsEnd, 60000);
                if (mgr.CurrentTurn > 4 && (lost(mgr.BattlePlayer) && lost(mgr.BattleEnemy) || mgr.CurrentTurn > 8) && mgr.BattlePlayer.HandCardList.Any(free))
                    break;
                Assert.True(mgr.CurrentTurn < 20 && !mgr.IsBattleEnd);
                var playable = mgr.BattlePlayer.HandCardList.FirstOrDefault(c => mgr.BattlePlayer.CanPlay(c));
                if (playable != null)
                {
                    mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(playable, true));
                }
                Step(() => mgr.VfxMgr.IsEnd);
                foreach (var attacker in mgr.BattlePlayer.InPlayCards.Where(c => c.IsUnit && c.CanAttack()).ToList())
                {
                    var target = mgr.BattleEnemy.InPlayCards.Where(c => c.IsUnit).Concat(new[] { mgr.BattleEnemy.Class }).FirstOrDefault(attacker.CanAttackTo);
                    if (target != null && mgr.BattleEnemy.Class.Life > attacker.Atk)
                        mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.Attack(attacker, target, true));
                    Step(() => mgr.VfxMgr.IsEnd);
                }
                int turn = mgr.CurrentTurn;
                mgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.GetTurnEndButton().SendMessage("OnClick");
                Step(() => mgr.IsBattleEnd || mgr.CurrentTurn >= turn + 2 && mgr.BattlePlayer.IsSelfTurn && mgr.VfxMgr.IsEnd, 60000);
            }
            string file = Wizard.Battle.Recovery.OperationRecorderBase.RecordDirectoryPath + "recovery_single.json";
            Assert.True(File.Exists(file));
            string left = State(mgr);
            var resumed = Resume(mgr);
            Assert.Equal(left, State(resumed));
            Assert.True(resumed.BattlePlayer.IsSelfTurn);
            // The replayed mulligans' returned cards (the AI's too) and the dead are not shown; the
            // board and the player's hand show their attack and life; the mulligan screen is gone.
            var player = resumed.BattlePlayer;
            Assert.All(player.DeckCardList.Concat(resumed.BattleEnemy.DeckCardList).Concat(player.CemeteryList).Concat(resumed.BattleEnemy.CemeteryList),
                c => Assert.False(c.BattleCardView.GameObject.activeSelf));
            Assert.All(player.HandCardList.Concat(player.InPlayCards).Concat(resumed.BattleEnemy.InPlayCards).Where(c => c.IsUnit),
                c => Assert.Equal(c.Atk + "/" + c.Life, c.BattleCardView.CardTemplate.AtkLabelTemp.text + "/" + c.BattleCardView.CardTemplate.LifeLabelTemp.text));
            // Each board card, either side's, shows its base cost and its name (the enemy's from its first hand too), as before the quit.
            Assert.All(player.InPlayCards.Concat(resumed.BattleEnemy.InPlayCards), c => Assert.Equal(c.BaseParameter.Cost.ToString(), c.BattleCardView.CardTemplate.NormalCostLabelTemp.text));
            Assert.All(player.InPlayCards.Concat(resumed.BattleEnemy.InPlayCards), c => Assert.True(c.BattleCardView.CardTemplate.NormalNameLabelTemp.enabled, c.BaseParameter.CardName));
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Wizard.Battle.Mulligan.MulliganInfoControl>(), i => i.gameObject.activeInHierarchy);
            // Each board card, either side's, stands at its own place on its board, face up at its board size (out of the hand's view).
            PlayerLoopRunner.RunFrames(30);
            Assert.All(player.InPlayCards.Concat(resumed.BattleEnemy.InPlayCards), c => Assert.True(c.BattleCardView.Transform.localScale == Vector3.one
                && (c.BattleCardView.Transform.localRotation * Vector3.forward).z > 0f
                && c.BattleCardView.Transform.localPosition == c.SelfBattlePlayer.BattleView.InPlayView.GetPositionInView(c.BattleCardView), c.BaseParameter.CardName));
            // A tap on each board card, either side's, opens its detail (one drawn in the replayed mulligan or first turn too).
            foreach (var c in player.InPlayCards.Concat(resumed.BattleEnemy.InPlayCards).ToList())
            {
                Touch(resumed, c, Vector3.zero);
                Step(() => resumed.DetailMgr.DetailPanelControl.IsShow && player.PlayerBattleView.DetailOpenCard == c, 300);
                resumed.TouchControl.ResetDetail();
            }
            // The player's touch: a playable card that picks no target dragged up is played (it
            // leaves the hand; a crystallized one is in play as another card).
            var card = player.HandCardList.First(free);
            Touch(resumed, card, new Vector3(0, 250, 0));
            Step(() => resumed.VfxMgr.IsEnd && !resumed.TouchControl.HasTouchProcessor);
            Assert.DoesNotContain(card, player.HandCardList);
            Assert.True(File.Exists(file));
        }

        /// <summary>A resumed battle's hand shows its cards' costs at once, as the hand of a battle played from its start does.</summary>
        [Fact]
        public void AResumedBattlesHandShowsItsCardsCosts()
        {
            var mgr = StartPractice();
            mgr.BattleUIContainer.transform.Find("MulliganDecideButton").gameObject.SendMessage("OnClick");
            Step(() => mgr.BattlePlayer.IsSelfTurn && mgr.VfxMgr.IsEnd, 60000);
            var hand = Resume(mgr).BattlePlayer.HandCardList;
            Assert.All(hand, c => Assert.Equal(c.Cost.ToString(), c.BattleCardView.CardTemplate.NormalCostLabelTemp.text));
        }

        /// <summary>
        /// A fanfare or spell played in a practice battle on the enemy follower the player picked
        /// (the last of least attack, not the AI's own pick) is recorded with its target: the
        /// resumed battle gives it to the same follower (the same boards and cemeteries).
        /// </summary>
        [Fact]
        public void ATargetedPlayInAPracticeBattleIsResumedOnItsTarget()
        {
            // The player gives back at the mulligan the cards that pick no target, plays one that
            // picks once the enemy has two followers, else one that does not, and ends its turn; a
            // battle whose draws give no such play before its end is left and started anew.
            Func<BattleCardBase, bool> picks = c => c.GetSelectTypeSkill(false).Any();
            // Taking the abilities of a follower may change nothing to see; the other picks change their target.
            Func<BattleCardBase, bool> seen = c => picks(c) && c.GetSelectTypeSkill(false).All(s => s.SkillName != "rob_skill");
            Func<BattleManagerBase, bool> played = mgr =>
            {
                var player = mgr.BattlePlayer;
                foreach (var back in player.HandCardList.Where(c => !seen(c)).ToList())
                    Touch(mgr, back, Vector3.zero);
                mgr.BattleUIContainer.transform.Find("MulliganDecideButton").gameObject.SendMessage("OnClick");
                while (true)
                {
                    Step(() => mgr.IsBattleEnd || player.IsSelfTurn && mgr.VfxMgr.IsEnd, 60000);
                    if (mgr.IsBattleEnd || mgr.CurrentTurn > 20)
                        return false;
                    var foes = mgr.BattleEnemy.InPlayCards.Where(c => c.IsUnit).OrderByDescending(c => c.Atk).ToList();
                    var card = player.HandCardList.FirstOrDefault(c => player.CanPlay(c) && seen(c) && foes.Count > 1)
                        ?? player.HandCardList.FirstOrDefault(c => player.CanPlay(c) && !picks(c));
                    if (card != null)
                        mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(card, true, picks(card) ? new System.Collections.Generic.List<BattleCardBase> { foes.Last() } : null));
                    Step(() => mgr.VfxMgr.IsEnd);
                    if (card != null && picks(card))
                        return true;
                    int turn = mgr.CurrentTurn;
                    player.PlayerBattleView.TurnEndButtonUI.GetTurnEndButton().SendMessage("OnClick");
                    Step(() => mgr.IsBattleEnd || mgr.CurrentTurn >= turn + 2, 60000);
                }
            };
            BattleManagerBase left;
            while (!played(left = StartPractice()))
            {
                Quit(left);
                Wizard.Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
            }
            string state = State(left);
            Assert.Equal(state, State(Resume(left)));
        }

        /// <summary>A practice battle started from the home screen (the first usable deck, the second class), at its mulligan.</summary>
        private static BattleManagerBase StartPractice()
        {
            Boot(false);
            if (!UIManager.GetInstance().GetView(UIManager.ViewScene.MyPage).GetComponent<MyPageMenu>().IsSetupComplete)
            {
                UIManager.GetInstance().Force_Decrement_LockCountChangeView();
            }
            var soloPlay = new GameObject("SoloPlay").AddComponent<MyPageItemSoroPlay>();
            PlayerLoopRunner.Step();
            soloPlay.transform.Find("_practiceBattleButton").gameObject.SendMessage("OnClick");
            Step(() => UnityEngine.Object.FindObjectsOfType<Wizard.DeckUI>().Any(d => d.Deck != null && d.Deck.IsUsable()));
            UnityEngine.Object.FindObjectsOfType<Wizard.DeckUI>().First(d => d.Deck != null && d.Deck.IsUsable()).gameObject.SendMessage("OnClick");
            Step(() => DialogTitle() == "Dia_DeckSelect_001_Title");
            UIManager.GetInstance().NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.ClassSelectionPage) && GameObject.Find("ClassButton2") != null);
            GameObject.Find("ClassButton2").SendMessage("OnClick");
            Step(() => BattleManagerBase.GetIns() != null && BattleManagerBase.GetIns().SBattleLoad != null && BattleManagerBase.GetIns().SBattleLoad.isLoadEnd);
            var mgr = BattleManagerBase.GetIns();
            Step(() => mgr.GetCurrentPhase() is Wizard.Battle.Phase.MulliganPhase);
            Step(() => mgr.VfxMgr.IsEnd);
            return mgr;
        }

        /// <summary>Both sides' hands, boards (attack and life), leaders' life, PP, deck and cemetery counts, and the turn.</summary>
        private static string State(BattleManagerBase m) => string.Join("|", new[] { m.BattlePlayer, (BattlePlayerBase)m.BattleEnemy }.Select(side =>
            string.Join(",", side.HandCardList.Select(c => c.Index)) + "/" + string.Join(",", side.InPlayCards.Select(c => c.Index + ":" + c.Atk + ":" + c.Life))
            + "/" + side.Class.Life + "/" + side.Pp + "/" + side.DeckCardList.Count + "/" + side.CemeteryList.Count)) + "|" + m.CurrentTurn;

        /// <summary>
        /// The quit (the program ends where it is, its recovery file left on the device) and the
        /// next start, whose title asks whether to go back to the battle (its first button): the
        /// battle rebuilt from the recovery file, at its main phase.
        /// </summary>
        private static BattleManagerBase Resume(BattleManagerBase mgr)
        {
            Quit(mgr);
            Texts.Clear();
            Boot(true);
            Assert.Contains("Title_0019", Texts);
            Step(() => BattleManagerBase.GetIns() != null && BattleManagerBase.GetIns() != mgr && BattleManagerBase.GetIns().SBattleLoad != null
                && BattleManagerBase.GetIns().SBattleLoad.isLoadEnd, 60000);
            var resumed = BattleManagerBase.GetIns();
            Assert.IsType<Wizard.BattleMgr.RecoverySingleBattleMgrContentsCreator>(((SingleBattleMgr)resumed).ContentsCreator);
            Step(() => resumed.GetCurrentPhase() is Wizard.Battle.Phase.MainPhase && resumed.VfxMgr.IsEnd, 60000);
            return resumed;
        }

        /// <summary>The quit: the program ends where it is, its recovery file left on the device.</summary>
        private static void Quit(BattleManagerBase mgr)
        {
            mgr.DisposeBattleGameObj();
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
        }

        /// <summary>A finger on the card: down at its point on the screen, moved by the offset (none: a tap) and up, a frame's input ended after each frame as the player does.</summary>
        private static void Touch(BattleManagerBase mgr, BattleCardBase card, Vector3 offset)
        {
            Action<int> frames = n => { for (int i = 0; i < n; i++) { PlayerLoopRunner.Step(); Input.ClearFrame(); } };
            var from = mgr.Camera.Camera.WorldToScreenPoint(card.BattleCardView.Transform.position);
            Input.mousePosition = from;
            Input.SetMouseButton(0, true);
            frames(offset == Vector3.zero ? 2 : 3);
            for (int i = 1; i <= 5 && offset != Vector3.zero; i++)
            {
                Input.mousePosition = from + offset * i / 5;
                frames(i == 5 ? 4 : 1);
            }
            Input.SetMouseButton(0, false);
            frames(2);
        }
    }
}
