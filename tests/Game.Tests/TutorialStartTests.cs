using System;
using System.Diagnostics;
using System.IO;
using Cute;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start of a new user, whose tutorial is at its first step: after sign-up the title hands
    /// over to the prologue, the prologue to the tutorial's chapter list, its first chapter opens
    /// the tutorial's first scenario, and the scenario the first tutorial battle.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class TutorialStartTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly string _oldRoot = Application.DataRoot;

        public TutorialStartTests()
        {
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            Application.DataRoot = Path.Combine(Path.GetTempPath(), "tutorial-" + Guid.NewGuid().ToString("N"));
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
            PlayerLoopRunner.Reset();
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            Application.DataRoot = _oldRoot;
            PlayerPrefs.Reload();
            Resources.ResourcesRoot = null;
            Wizard.PlayerStaticData.UserName = "";
            _server.Stop();
        }

        private static void Step(Func<bool> done, string what)
        {
            for (int step = 0; !done() && step < 30000; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out: " + what + " in " + UIManager.GetInstance()?.GetCurrentScene());
        }

        private static void Click(string path)
        {
            Step(() => GameObject.Find(path) != null, path);
            PlayerLoopRunner.RunFrames(60);
            GameObject.Find(path).SendMessage("OnClick");
        }

        [Fact]
        public void NewUser_GoesFromTheTitleThroughThePrologueAndTheFirstTutorialScenarioIntoItsBattle()
        {
            UIManager ui = null;
            new GameObject("BootSystem").AddComponent<BootSystem>();
            Step(() => GameObject.Find("BtnTouchStart") != null, "title");
            Step(() =>
            {
                GameObject.Find("BtnTouchStart").SendMessage("OnClick");
                return (ui = UIManager.GetInstance()).NowOpenDialog != null;
            }, "first dialog");
            // Language (and its confirmation), the name and its confirmation: no account link before the tutorial.
            Func<bool> prologue = () => ui.IsCurrentScene(UIManager.ViewScene.Prologue);
            while (true)
            {
                Step(() => prologue() || ui.NowOpenDialog != null, "dialog or prologue");
                DialogBase dialog = ui.NowOpenDialog;
                if (dialog == null)
                {
                    break;
                }
                Assert.NotEqual("Account_0082", dialog.transform.Find("_titleLabel").GetComponent<UILabel>().text);
                if (dialog.transform.Find("_titleLabel").GetComponent<UILabel>().text == "Title_0001")
                {
                    dialog.InputAreaObjs.GetComponent<UIInput>().value = "Taro";
                }
                dialog.transform.Find("button1").gameObject.SendMessage("OnClick");
                Step(() => dialog == null || !dialog.IsOpen(), "dialog closed");
            }
            Assert.Equal(1, Wizard.Data.Load.data._userTutorial.tutorial_step);

            // The typed prologue waits for a tap, then moves on to the tutorial's chapters.
            Step(() => GameObject.Find("Prologue/TapIcon") != null, "prologue typed");
            Click("Prologue/BgArea");
            Step(() => ui.IsCurrentScene(UIManager.ViewScene.AreaSelect), "tutorial chapters");
            Assert.Null(GameObject.Find("ChapterListScrollView/chapterlist_01"));

            // Chapter 1, the only one open at step 1, asks to start (its summary) and opens its scenario.
            Click("ChapterListScrollView/chapterlist_00/_button");
            Step(() => ui.NowOpenDialog != null, "summary");
            ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            Step(() => ui.IsCurrentScene(UIManager.ViewScene.Scenario2)
                && GameObject.Find("_messageWindow/_messageLabel")?.GetComponent<UILabel>().text == "A stranger held out a deck of cards.", "tutorial scenario");
            Assert.Equal("1", Wizard.Data.SelectedStoryInfo.ChapterId);
            Assert.True(Wizard.Data.SelectedStoryInfo.IsTutorial);

            // The scenario's end and the first-battle settings open the first tutorial battle: the battle control starts
            // its opening from the lesson's fixed state (both leaders, the fixed hands) and its first step waits.
            Click("_normalUi/_readingCollider");
            Click("_normalUi/_readingCollider");
            Step(() => ui.NowOpenDialog != null, "first-battle settings");
            ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            Step(() => BattleManagerBase.GetIns() is Wizard.Battle.Tutorial.Tutorial1BattleMgr m && m.CurrentPlayerAction != null && m.VfxMgr.IsEnd, "tutorial battle");
            var mgr = (Wizard.Battle.Tutorial.Tutorial1BattleMgr)BattleManagerBase.GetIns();
            Assert.Equal(new[] { 20, 5 }, new[] { mgr.BattlePlayer.Class.Life, mgr.BattleEnemy.Class.Life });
            Assert.NotNull(mgr.BattlePlayer.Class.BattleCardView.GameObject);
            Assert.NotNull(mgr.BattleEnemy.Class.BattleCardView.GameObject);
            Assert.Equal(new[] { 100011010 }, mgr.BattlePlayer.HandCardList.ConvertAll(c => c.CardId));
            Assert.Equal(Wizard.Battle.Tutorial.TutorialAction.ActionType.PLAY, mgr.CurrentPlayerAction.actionType);
            Assert.IsType<Wizard.Battle.Tutorial.TutorialTouchControl>(mgr.TouchControl);
            // The lesson has no mulligan: its decide button is not shown.
            Assert.False(mgr.BattleUIContainer.transform.Find("MulliganDecideButton").gameObject.activeSelf);

            // The battle's result, as the result screen reports a tutorial battle: the tutorial
            // update moves the user on to the next chapter, and its answer lets the result go on.
            var reporter = new TutorialResultReporter();
            reporter.Report(false);
            Step(() => reporter.IsEnd, "tutorial result");
            Assert.True(reporter.IsDataExist);
            Assert.Equal(11, Wizard.Data.Load.data._userTutorial.tutorial_step);
        }
    }
}
