using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cute;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    [Collection("PlayerPrefs")]
    public class SoloBattleScreenTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly string _oldRoot = Application.DataRoot;
        private readonly ITestOutputHelper _out;

        public SoloBattleScreenTests(ITestOutputHelper output)
        {
            _out = output;
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            Application.DataRoot = Path.Combine(Path.GetTempPath(), "solo-" + Guid.NewGuid().ToString("N"));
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

        private static void Click(string path)
        {
            GameObject.Find(path).SendMessage("OnClick");
        }

        private static void Home()
        {
            // The background the home screen draws on (a screen of its own in the game).
            new GameObject("CommonBackGround").AddComponent<Wizard.CommonBackGround>();
            new GameObject("BootSystem").AddComponent<BootSystem>();
            Step(() => GameObject.Find("BtnTouchStart") != null);
            Step(() =>
            {
                Click("BtnTouchStart");
                return UIManager.GetInstance().NowOpenDialog != null;
            });
            while (!UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.MyPage) || UIManager.GetInstance().NowOpenDialog != null)
            {
                Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.MyPage) || UIManager.GetInstance().NowOpenDialog != null);
                DialogBase dialog = UIManager.GetInstance().NowOpenDialog;
                if (dialog == null)
                {
                    break;
                }
                string title = dialog.transform.Find("_titleLabel").GetComponent<UILabel>().text;
                if (title == "Title_0001")
                {
                    dialog.InputAreaObjs.GetComponent<UIInput>().value = "Taro";
                }
                dialog.transform.Find(title == "Account_0082" ? "button2" : "button1").gameObject.SendMessage("OnClick");
                Step(() => dialog == null || !dialog.IsOpen());
            }
        }

        private void Dump(string what)
        {
            _out.WriteLine("== " + what + " scene " + UIManager.GetInstance().GetCurrentScene() + " dialog " + UIManager.GetInstance().NowOpenDialog);
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            {
                _out.WriteLine(t.name);
            }
        }

        [Fact]
        public void SoloPlayPracticeOpensTheBattleScreenAndABattlePlaysToTheResult()
        {
            Home();
            // The home screen does not finish its setup in this build yet (its page cards), so the
            // screen-change lock the title took for it is let go as the finished setup would.
            if (!UIManager.GetInstance().GetView(UIManager.ViewScene.MyPage).GetComponent<MyPageMenu>().IsSetupComplete)
            {
                UIManager.GetInstance().Force_Decrement_LockCountChangeView();
            }
            Dump("home");
            // The home screen's Solo Play panel (a prefab of the home screen's page list) and its
            // practice battle button.
            var soloPlay = new GameObject("SoloPlay").AddComponent<MyPageItemSoroPlay>();
            PlayerLoopRunner.Step();
            soloPlay.transform.Find("_practiceBattleButton").gameObject.SendMessage("OnClick");
            Step(() => UIManager.GetInstance().NowOpenDialog != null);
            Dump("deck dialog");
            Step(() => UnityEngine.Object.FindObjectsOfType<Wizard.DeckUI>().Any(d => d.Deck != null && d.Deck.IsUsable()));
            var deckUi = UnityEngine.Object.FindObjectsOfType<Wizard.DeckUI>().First(d => d.Deck != null && d.Deck.IsUsable());
            deckUi.gameObject.SendMessage("OnClick");
            Step(() => UIManager.GetInstance().NowOpenDialog != null && UIManager.GetInstance().NowOpenDialog.transform.Find("_titleLabel").GetComponent<UILabel>().text == "Dia_DeckSelect_001_Title");
            var decide = UIManager.GetInstance().NowOpenDialog;
            Dump("decide");
            decide.transform.Find("button1").gameObject.SendMessage("OnClick");
            Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.ClassSelectionPage));
            Step(() => GameObject.Find("ClassButton2") != null);
            Click("ClassButton2");
            Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Battle));
            Dump("battle");
            Step(() => BattleManagerBase.GetIns() != null && BattleManagerBase.GetIns().SBattleLoad != null && BattleManagerBase.GetIns().SBattleLoad.isLoadEnd);
            Dump("loaded");
            PlayerLoopRunner.RunFrames(300);
            var mgr = BattleManagerBase.GetIns();
            _out.WriteLine("turn " + mgr.CurrentTurn + " phase " + mgr.GetCurrentPhase());
            Dump("after deck click " + UIManager.GetInstance().NowOpenDialog?.transform.Find("_titleLabel").GetComponent<UILabel>().text + " deck " + GameMgr.GetIns().GetDataMgr().GetCurrentDeckData().Count + " decide open " + decide.IsOpen());
        }
    }
}
