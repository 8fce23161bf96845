/*
 * Runs a practice battle from the home screen against a loopback game server and checks that
 * leaving it removes the battle field's scene root. The constructor starts the server on a free
 * port, points the program's server URL at it, gives the test a fresh temporary data root, and
 * resolves the repository's src/Resources. Dispose clears any battle, GameMgr and the user name,
 * then restores those settings and stops the server. Step drives the player loop until a condition
 * holds, and Home boots to the home screen by answering each dialog the boot raises.
 */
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
    public class BattleFieldTests : IDisposable
    {
        /// <summary>
        /// New users the server creates start at the finished tutorial step.
        /// </summary>
        private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
        /// <summary>
        /// The URL and data root are kept here so Dispose can put them back.
        /// </summary>
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly string _oldRoot = Application.DataRoot;
        public BattleFieldTests()
        {
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            // A unique folder per test keeps prefs saved by an earlier test out of this one; the
            // Reload that follows reads them from the new root.
            Application.DataRoot = Path.Combine(Path.GetTempPath(), "field-" + Guid.NewGuid().ToString("N"));
            PlayerPrefs.Reload();
            // The search walks up from the test binary's folder until it finds one that holds
            // src/Resources.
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
            // The null check covers a test that failed before any battle was made.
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

        /// <summary>
        /// Each step runs one loop step and sleeps at least 1 ms, so the default 30000 steps wait
        /// at least about 30 seconds before the assertion fails.
        /// </summary>
        private static void Step(Func<bool> done, int steps = 30000)
        {
            for (int step = 0; !done() && step < steps; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out");
        }

        private static void Home()
        {
            new GameObject("CommonBackGround").AddComponent<Wizard.CommonBackGround>();
            new GameObject("BootSystem").AddComponent<BootSystem>();
            Step(() => GameObject.Find("BtnTouchStart") != null);
            // The touch is sent again on every step until a dialog opens, since a single early
            // click may not take.
            Step(() =>
            {
                GameObject.Find("BtnTouchStart").SendMessage("OnClick");
                return UIManager.GetInstance().NowOpenDialog != null;
            });
            // Each dialog is answered in turn. "Title_0001" gets the name "Taro", "Account_0082"
            // takes button2, and any other takes button1. The loop ends on MyPage with no dialog
            // open.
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
                // The next dialog is read only after this one has closed.
                Step(() => dialog == null || !dialog.IsOpen());
            }
            if (!UIManager.GetInstance().GetView(UIManager.ViewScene.MyPage).GetComponent<MyPageMenu>().IsSetupComplete)
            {
                UIManager.GetInstance().Force_Decrement_LockCountChangeView();
            }
        }

        /// <summary>
        /// A practice battle adds its field's scene (bf_NNNN); leaving the battle from the result's home
        /// button disposes the battle's objects and unloads the field, so no field root stays behind.
        /// </summary>
        [Fact]
        public void LeavingAPracticeBattleUnloadsItsField()
        {
            Home();
            // One loop step runs before the item's _practiceBattleButton child is looked up.
            var soloPlay = new GameObject("SoloPlay").AddComponent<MyPageItemSoroPlay>();
            PlayerLoopRunner.Step();
            soloPlay.transform.Find("_practiceBattleButton").gameObject.SendMessage("OnClick");
            // Only a deck whose Deck is usable can be picked.
            Step(() => UnityEngine.Object.FindObjectsOfType<Wizard.DeckUI>().Any(d => d.Deck != null && d.Deck.IsUsable()));
            UnityEngine.Object.FindObjectsOfType<Wizard.DeckUI>().First(d => d.Deck != null && d.Deck.IsUsable()).gameObject.SendMessage("OnClick");
            Step(() => UIManager.GetInstance().NowOpenDialog != null && UIManager.GetInstance().NowOpenDialog.transform.Find("_titleLabel").GetComponent<UILabel>().text == "Dia_DeckSelect_001_Title");
            UIManager.GetInstance().NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            Step(() => GameObject.Find("ClassButton2") != null);
            GameObject.Find("ClassButton2").SendMessage("OnClick");
            Step(() => BattleManagerBase.GetIns() != null && BattleManagerBase.GetIns().SBattleLoad != null && BattleManagerBase.GetIns().SBattleLoad.isLoadEnd);
            BackGroundBase backGround = BattleManagerBase.GetIns().BackGround;
            // The field's name is recorded now, because after the battle ends it is looked up by
            // name to show it is gone.
            Step(() => backGround.Field != null);
            string field = backGround.Field.name;
            Assert.StartsWith("bf_", field);

            // BattleEnd toward MyPage does what the result's home button does.
            GameMgr.GetIns().GetBattleCtrl().BattleEnd(UIManager.ViewScene.MyPage);
            Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.MyPage) && BattleManagerBase.GetIns() == null);
            // Three more frames pass before the field's absence is checked.
            PlayerLoopRunner.RunFrames(3);
            Assert.Null(GameObject.Find(field));
        }
    }
}
