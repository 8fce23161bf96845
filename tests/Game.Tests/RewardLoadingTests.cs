using System;
using System.Diagnostics;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;
using Xunit;

namespace Game.Tests
{
    /// <summary>The in-scene loading that a reward dialog's caller opens, closed once the dialog's rewards are in, in the player loop.</summary>
    [Collection("PlayerPrefs")]
    public class RewardLoadingTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly string _oldRoot = Application.DataRoot;

        public RewardLoadingTests()
        {
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            Application.DataRoot = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "reward-loading-" + Guid.NewGuid().ToString("N"));
            PlayerPrefs.Reload();
            Resources.ResourcesRoot = GameServer.Server.ShippedPath("src/Resources");
            PlayerLoopRunner.Reset();
        }

        public void Dispose()
        {
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            PlayerStaticData.UserName = "";
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            Application.DataRoot = _oldRoot;
            PlayerPrefs.Reload();
            Resources.ResourcesRoot = null;
            _server.Stop();
        }

        private static void Step(Func<bool> done, string what = "")
        {
            for (int step = 0; !done() && step < 30000; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out " + what);
        }

        private static void Click(string path)
        {
            Step(() => GameObject.Find(path) != null, path);
            PlayerLoopRunner.RunFrames(60);
            GameObject.Find(path).SendMessage("OnClick");
        }

        /// <summary>The title's start, a new user's sign-up and name, up to the home screen.</summary>
        private static void Home()
        {
            new GameObject("BootSystem").AddComponent<BootSystem>();
            Step(() => GameObject.Find("BtnTouchStart") != null);
            Step(() =>
            {
                GameObject.Find("BtnTouchStart").SendMessage("OnClick");
                return UIManager.GetInstance().NowOpenDialog != null;
            });
            while (true)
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
            Step(() => MyPageMenu.Instance != null && MyPageMenu.Instance.IsSetupComplete, "home");
        }

        /// <summary>
        /// A draw completing a bingo line opens the line rewards dialog over the loading its caller
        /// opened; once the dialog is closed and the page gives the touch back, no loading is shown.
        /// </summary>
        [Fact]
        public void BingoLineRewardDialog_LeavesNoLoadingShown()
        {
            Home();
            // Square 25 alone stays closed: the draw completes its lines.
            _server.GetUser(Certification.ViewerId).BingoOpened.UnionWith(Enumerable.Range(1, 24));
            Click("_bannerPrefab/_uiWrapContent/1");
            Step(() => GameObject.Find("_bingoTicketAreaLayout/_layoutRoot/_purchaseButton") != null, "bingo page");
            if (GameObject.Find("_firstTipsPrefab(Clone)/_closeButton") != null)
            {
                Click("_firstTipsPrefab(Clone)/_closeButton");
            }
            Click("_bingoTicketAreaLayout/_layoutRoot/_purchaseButton");
            Click("_prefabDialogSelectBuyNumber(Clone)/_buttonPurchase");
            Click("_hiddenFullScreenButton");
            Step(() => UIManager.GetInstance().NowOpenDialog != null, "line rewards");
            UIManager.GetInstance().NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            Step(() => GameMgr.GetIns().GetInputMgr().isBackKeyEnable && UIManager.GetInstance().NowOpenDialog == null, "page back");
            Step(() => !UIManager.GetInstance().isOpenLoading(), "loading closed");
        }

        /// <summary>From home, chapter 1 (no battle) started and read to its end for the first time: the dialog then open.</summary>
        private static DialogBase ReadChapter1ToItsFirstClear()
        {
            Click("_underButtons1");
            if (GameObject.Find("_firstTipsPrefab(Clone)/_closeButton") != null)
            {
                Click("_firstTipsPrefab(Clone)/_closeButton");
            }
            Click("_storyButton");
            Click("world_1/_button");
            Click("section_1/_button");
            Click("Chapter 1/_focusedParts/_collider");
            Click("button1");
            Step(() => GameObject.Find("_readingCollider") != null, "scenario");
            int frames = 0;
            Step(() =>
            {
                if (frames++ % 30 == 0 && GameObject.Find("_readingCollider") != null)
                {
                    GameObject.Find("_readingCollider").SendMessage("OnClick");
                }
                return UIManager.GetInstance().NowOpenDialog != null;
            }, "reward dialog");
            return UIManager.GetInstance().NowOpenDialog;
        }

        /// <summary>
        /// A story chapter without a battle read to its end for the first time: its end steps show
        /// the chapter's clear reward (Story_0029), whose OK goes back to the chapters with no
        /// loading shown.
        /// </summary>
        [Fact]
        public void StoryFirstClearRewardDialog_GoesBackToTheChapters()
        {
            Home();
            DialogBase dialog = ReadChapter1ToItsFirstClear();
            Assert.Equal("Story_0029", dialog.transform.Find("_titleLabel").GetComponent<UILabel>().text);
            dialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.StoryChapterSelectionFlowChart), "chapters");
            Step(() => !UIManager.GetInstance().isOpenLoading(), "loading closed");
        }

        /// <summary>
        /// The rupies of a chapter's first clear (100) are held once its finish answers: back home,
        /// the top bar's RupyLabel shows them at once, added once to the 1,000 held.
        /// </summary>
        [Fact]
        public void StoryFirstClearRupies_ShowOnHomesRupyLabel()
        {
            Home();
            ReadChapter1ToItsFirstClear().transform.Find("button1").gameObject.SendMessage("OnClick");
            Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.StoryChapterSelectionFlowChart), "chapters");
            Click("StoryChapterSelectionFlowChart/TopBar/BackButton");
            Step(() =>
            {
                GameObject back = GameObject.Find("StorySelectionWorld/TopBar/BackButton");
                if (back != null && !UIManager.GetInstance().isOpenLoading())
                {
                    back.SendMessage("OnClick");
                }
                PlayerLoopRunner.RunFrames(30);
                return UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.MyPage);
            }, "home");
            Step(() => MyPageMenu.Instance != null && MyPageMenu.Instance.IsSetupComplete && !UIManager.GetInstance().isOpenLoading(), "home shown");
            Assert.Equal("1,100", MyPageMenu.Instance.TopBar.RupyLabel.text);
        }
    }
}
