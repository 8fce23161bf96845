using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cute;
using UnityEngine;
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

        private static void Step(Func<bool> done, int ms = 30000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < ms)
            {
                PlayerLoopRunner.Step();
            }
            Assert.True(done(), "timed out");
        }

        /// <summary>The texts of the dialogs the start went through.</summary>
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
                Texts.Add(dialog.transform.Find("_textLabel").GetComponent<UILabel>().text);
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
        /// operations; the player plays a card and ends a turn, and the program stops there (a
        /// quit). At the next start the title offers to go back to the battle; taking it rebuilds
        /// the battle from the recovery file, which resumes on the same turn with the same hands
        /// and boards, and records on into the recovery file.
        /// </summary>
        [Fact]
        public void APracticeBattleLeftByAQuitIsResumedAtTheNextStart()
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
            PlayerLoopRunner.Step();
            mgr.BattleUIContainer.transform.Find("MulliganDecideButton").gameObject.SendMessage("OnClick");
            // The player's first turn: a card is played if one can be, and the turn is ended;
            // the program stops when the player's next turn has begun.
            Step(() => mgr.BattlePlayer.IsSelfTurn && mgr.VfxMgr.IsEnd, 60000);
            var playable = mgr.BattlePlayer.HandCardList.FirstOrDefault(c => mgr.BattlePlayer.CanPlay(c));
            if (playable != null)
            {
                mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(playable, true));
            }
            Step(() => mgr.VfxMgr.IsEnd);
            int turn = mgr.CurrentTurn;
            mgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.GetTurnEndButton().SendMessage("OnClick");
            Step(() => mgr.CurrentTurn >= turn + 2 && mgr.BattlePlayer.IsSelfTurn && mgr.VfxMgr.IsEnd, 60000);
            string file = Wizard.Battle.Recovery.OperationRecorderBase.RecordDirectoryPath + "recovery_single.json";
            Assert.True(File.Exists(file));
            int[] state = { mgr.CurrentTurn, mgr.BattlePlayer.HandCardList.Count, mgr.BattlePlayer.InPlayCards.Count(),
                mgr.BattleEnemy.HandCardList.Count, mgr.BattleEnemy.InPlayCards.Count(), mgr.BattleEnemy.Class.Life, mgr.BattlePlayer.DeckCardList.Count };

            // The quit: the program ends where it is, its recovery file left on the device.
            mgr.DisposeBattleGameObj();
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();

            // The title's battle recovery asks whether to go back to the battle (its first button).
            Texts.Clear();
            Boot(true);
            Assert.Contains("Title_0019", Texts);
            Step(() => BattleManagerBase.GetIns() != null && BattleManagerBase.GetIns() != mgr && BattleManagerBase.GetIns().SBattleLoad != null
                && BattleManagerBase.GetIns().SBattleLoad.isLoadEnd, 60000);
            var resumed = BattleManagerBase.GetIns();
            Assert.IsType<Wizard.BattleMgr.RecoverySingleBattleMgrContentsCreator>(((SingleBattleMgr)resumed).ContentsCreator);
            Step(() => resumed.GetCurrentPhase() is Wizard.Battle.Phase.MainPhase && resumed.VfxMgr.IsEnd, 60000);
            Assert.Equal(state, new[] { resumed.CurrentTurn, resumed.BattlePlayer.HandCardList.Count, resumed.BattlePlayer.InPlayCards.Count(),
                resumed.BattleEnemy.HandCardList.Count, resumed.BattleEnemy.InPlayCards.Count(), resumed.BattleEnemy.Class.Life, resumed.BattlePlayer.DeckCardList.Count });
            Assert.True(resumed.BattlePlayer.IsSelfTurn);
            // The replayed mulligans' returned cards (the AI's too) are not shown in the hands.
            Assert.All(resumed.BattlePlayer.DeckCardList.Concat(resumed.BattleEnemy.DeckCardList), c => Assert.False(c.BattleCardView.GameObject.activeSelf));
            Assert.True(File.Exists(file));
        }
    }
}
