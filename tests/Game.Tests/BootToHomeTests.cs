using System;
using System.Diagnostics;
using System.IO;
using Cute;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start job as the player runs it: BootSystem boots to the title, a tap starts sign-up
    /// with the server stand-in, the first-start dialogs are answered, and the home screen opens.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class BootToHomeTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly string _oldRoot = Application.DataRoot;

        public BootToHomeTests()
        {
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            Application.DataRoot = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));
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

        private static void Step(Func<bool> done, string what = "")
        {
            for (int step = 0; !done() && step < 30000; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            if (!done()) File.WriteAllLines("/tmp/tdbg.txt", Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name + " <" + (t.parent ? t.parent.name : "") + " " + t.gameObject.activeInHierarchy + " " + t.gameObject.activeSelf ));
            Assert.True(done(), "timed out " + what + " in " + UIManager.GetInstance()?.GetCurrentScene());
        }

        /// <summary>
        /// From the home screen: the banner and each footer tab show a page of the home, and a page's menu
        /// opens its screen through UIManager (profile and ranking from Other, the deck list and the card
        /// list from Card, the card packs from Shop); the footer brings the home back on the tab.
        /// </summary>
        [Fact]
        public void HomeMenus_OpenTheirScreens()
        {
            BootToHome();
            UIManager ui = UIManager.GetInstance();
            Func<int, bool> onPage = tab => ui.IsCurrentScene(UIManager.ViewScene.MyPage) && MyPageMenu.Instance.IsSetupComplete && MyPageMenu.Instance.currentIndex == tab;
            Step(() => onPage(0));
            // The home's banner (the server's one) takes the player to the decks of the Card page.
            Step(() => GameObject.Find("_bannerPrefab/_uiWrapContent/0")?.GetComponent<UIEventListener>()?.onClick != null, "banner made");
            Click("_bannerPrefab/_uiWrapContent/0");
            Step(() => onPage(4) && GameObject.Find("_deckUnlimitedButtons0") != null, "banner");
            // The card tab shown again after its deck menu (the banner's, then its _deckButton's) shows its card list button again.
            foreach (int tab in new[] { 1, 2, 3, 4, 5, 6, 4 })
            {
                ui._Footer._underButtons[tab].SendMessage("OnClick");
                Step(() => onPage(tab));
                if (tab != 4) continue;
                PlayerLoopRunner.RunFrames(60);
                Assert.NotNull(GameObject.Find("_pagePrefabCard(Clone)/_cardListButton"));
                Click("_deckButton");
            }
            // The deck menu's introduction shows its contents in its dialog (the class, the decks), and the dialog's period button opens
            // the picker over it; its decision closes it, the introduction left open.
            Click("_deckIntroductionButtons0");
            Step(() => GameObject.Find("DialogPrefab(Clone)/_dialogAttachRoot/_className")?.GetComponent<UILabel>().text == "Forest"
                && GameObject.Find("DialogPrefab(Clone)/_dialogAttachRoot/_scrollView/_deckListGrid/_introductionItemPrefab") != null, "deck introduction");
            Click("DialogPrefab(Clone)/button1");
            Step(() => ui.NowOpenDialog?.transform.Find("DeckIntroductionPeriodSelectDialog(Clone)") != null, "period picker");
            ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            Step(() => GameObject.Find("DeckIntroductionPeriodSelectDialog(Clone)") == null && ui.NowOpenDialog?.transform.Find("_dialogAttachRoot") != null, "picker closed");
            ui.NowOpenDialog.transform.Find("button2").gameObject.SendMessage("OnClick");
            Step(() => GameObject.Find("_dialogAttachRoot") == null, "introduction closed");

            var routes = new (int Tab, string[] Buttons, UIManager.ViewScene Screen)[]
            {
                (6, new[] { "_btnProfile" }, UIManager.ViewScene.Profile),
                (4, new[] { "_deckButton", "_deckUnlimitedButtons0" }, UIManager.ViewScene.DeckList),
                (5, new[] { "_cardButton", "_buyCardPackButton" }, UIManager.ViewScene.Gacha),
                (6, new[] { "_btnRanking" }, UIManager.ViewScene.Ranking),
                // The card list shows no footer; it comes last.
                (4, new[] { "_cardListButton" }, UIManager.ViewScene.CardAllList),
            };
            foreach (var route in routes)
            {
                ui._Footer._underButtons[route.Tab].SendMessage("OnClick");
                Step(() => onPage(route.Tab));
                foreach (string button in route.Buttons)
                {
                    Click(button);
                }
                Step(() => ui.IsCurrentScene(route.Screen), route.Screen.ToString());
            }
            // The card list's Back gives the card tab, no fade left over it as home's ring makes its cards again; the footer then opens the Other tab.
            Click("CardAllList/TopBar/BackButton");
            Step(() => onPage(4), "card tab");
            PlayerLoopRunner.RunFrames(300);
            Assert.Null(GameObject.Find("_loadingLayerObject/Fade/FadeSprite"));
            ui._Footer._underButtons[6].SendMessage("OnClick");
            Step(() => onPage(6), "other tab");
            // The buttons Init leaves in its pool show nowhere, nor the prefab's shutdown button.
            Assert.All(new[] { "_labelVideoHosting", "_achievementIcon", "_btnAchievement", "_btnAccountConnect", "_btnVideoHosting", "_btnSignInOut", "_btnSignInOutLabel", "_smallResourceButton", "BtnShutdown" }, b => Assert.Null(GameObject.Find(b)));
            Assert.NotNull(GameObject.Find("_myPageOtherBtns/_btnFriend"));
        }

        /// <summary>
        /// The home card's evolve button shows the card evolved (the Goblin's cost, evolved attack and life, its name)
        /// and, pressed again, as it is.
        /// </summary>
        [Fact]
        public void HomeCardsEvolveButton_ShowsTheCardEvolvedAndPressedAgainAsItIs()
        {
            BootToHome();
            Func<string[]> card = () => Array.ConvertAll(new[] { "Cost(Clone)/CostLabel", "Atk(Clone)/AtkLabel", "Life(Clone)/LifeLabel", "Name(Clone)/NameLabel" },
                label => GameObject.Find("FollowerCard/" + label)?.GetComponent<UILabel>().text);
            for (int i = 0; i < 3000 && card()[1] == null; i++)
            {
                PlayerLoopRunner.Step();
            }
            Assert.Equal(new[] { "1", "1", "2", "Goblin" }, card());
            // The small card detail is closed until a tap on the front card opens it with that card's values, the banner hidden;
            // the next tap closes it, labels and all, and the banner shows again.
            Func<string[]> detail = () => Array.ConvertAll(new[] { "_costLabel", "_atkLabel", "_lifeLabel", "_nameLabel" },
                label => GameObject.Find("m_CardDetail/prefabCardDetailWindow/" + label)?.GetComponent<UILabel>().text);
            Assert.Equal(new string[4], detail());
            Assert.NotNull(GameObject.Find("_bannerPrefab"));
            Click("m_CardDetail/m_TouchEventListener");
            PlayerLoopRunner.RunFrames(60);
            Assert.Equal(new[] { "1", "1", "2", "Goblin" }, detail());
            Assert.Null(GameObject.Find("_bannerPrefab"));
            Click("m_CardDetail/m_TouchEventListener");
            PlayerLoopRunner.RunFrames(60);
            Assert.Equal(new string[4], detail());
            Assert.NotNull(GameObject.Find("_bannerPrefab"));
            Click("cardMoveManager/sinkaButton");
            Assert.Equal(new[] { "1", "3", "4", "Goblin" }, card());
            Click("cardMoveManager/sinkaButton");
            Assert.Equal(new[] { "1", "1", "2", "Goblin" }, card());
            // The card ring and an open small detail lie in home's contents: the arena tab hides them, home shows the ring again.
            Click("m_CardDetail/m_TouchEventListener");
            PlayerLoopRunner.RunFrames(60);
            Assert.NotNull(GameObject.Find("m_CardDetail/prefabCardDetailWindow"));
            UIManager ui = UIManager.GetInstance();
            ui._Footer._underButtons[MyPageMenu.ARENA_INDEX].SendMessage("OnClick");
            Step(() => MyPageMenu.Instance.currentIndex == MyPageMenu.ARENA_INDEX, "arena");
            PlayerLoopRunner.RunFrames(60);
            Assert.Null(GameObject.Find("m_CardDetail/prefabCardDetailWindow"));
            Assert.Null(GameObject.Find("CardOyaObj"));
            ui._Footer._underButtons[0].SendMessage("OnClick");
            Step(() => MyPageMenu.Instance.currentIndex == 0, "home");
            PlayerLoopRunner.RunFrames(60);
            Assert.NotNull(GameObject.Find("_contentsRoot/CardOyaObj"));
        }

        /// <summary>
        /// Home's card ring turned by a drag on it brings another held card to the front, which the evolve button evolves;
        /// after a restart (the objects destroyed, the settings written and read again) the home shows that card at the front, and the options the resolution set before.
        /// </summary>
        [Fact]
        public void HomeRingTurnedByADrag_BringsAnotherCardToTheFront_KeptAfterARestart()
        {
            BootToHome();
            Func<string[]> card = () => Array.ConvertAll(new[] { "Cost(Clone)/CostLabel", "Atk(Clone)/AtkLabel", "Life(Clone)/LifeLabel", "Name(Clone)/NameLabel" },
                label => GameObject.Find("FollowerCard/" + label)?.GetComponent<UILabel>().text);
            StepFrames(() => card()[1] != null);
            DragAcross("cardMoveManager/scrollColliderObj", -300f);
            StepFrames(() => card()[3] == "Storm Rider", 300);
            Assert.Equal(new[] { "3", "3", "1", "Storm Rider" }, card());
            Click("cardMoveManager/sinkaButton");
            Assert.Equal(new[] { "3", "5", "3", "Storm Rider" }, card());
            // The options' resolution set to its first row, 1024×768.
            Func<string> resolution = () => GameObject.Find("RESOLUTION/_state/width")?.GetComponent<UILabel>().text + "×" + GameObject.Find("RESOLUTION/_state/height")?.GetComponent<UILabel>().text;
            Wizard.Dialog.Setting.SettingBase.CreateDialog(Wizard.Dialog.Setting.SettingBase.Type.NORMAL);
            Click("RESOLUTION/_button");
            Click("_table/_resolutionItem");
            Assert.Equal("1024×768", resolution());
            Click("DialogPrefab(Clone)/button1");
            StepFrames(() => UIManager.GetInstance().NowOpenDialog == null);

            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            PlayerPrefs.Save();
            PlayerPrefs.Reload();
            // The window's size is kept with the settings for the next start, as the engine keeps a standalone player's.
            Assert.Equal(1024, PlayerPrefs.GetInt("Screenmanager Resolution Width"));
            BootToHome();
            StepFrames(() => card()[1] != null);
            Assert.Equal(new[] { "3", "3", "1", "Storm Rider" }, card());
            Wizard.Dialog.Setting.SettingBase.CreateDialog(Wizard.Dialog.Setting.SettingBase.Type.NORMAL);
            StepFrames(() => resolution() != "×");
            Assert.Equal("1024×768", resolution());
            // The list still offers the sizes that fit the display (1280×720), not only the kept window's: its second row is chosen.
            Click("RESOLUTION/_button");
            Step(() => GameObject.Find("_table/_resolutionItem") != null, "resolution list");
            Transform rows = GameObject.Find("_table/_resolutionItem").transform.parent;
            Assert.Equal(2, rows.childCount);
            rows.GetChild(1).gameObject.SendMessage("OnClick");
            Assert.Equal("1280×720", resolution());
            Click("DialogPrefab(Clone)/button1");
            StepFrames(() => UIManager.GetInstance().NowOpenDialog == null);
            Assert.Equal(1280, PlayerPrefs.GetInt("Screenmanager Resolution Width"));
            // Each of the ring's 40 places shows a card of the deck, the 30-card default deck's filling them in turn: place 37, its eighth.
            DragAcross("cardMoveManager/scrollColliderObj", 600f);
            PlayerLoopRunner.RunFrames(300);
            Assert.Equal(new[] { "2", "1", "1", "Bane Serpent" }, card());
            Assert.NotNull(GameObject.Find("cardMoveManager/sinkaButton"));
        }

        /// <summary>A card's detail in the card list, a drag across it shows the next card.</summary>
        [Fact]
        public void CardDetailInTheCardList_ADragAcrossItShowsTheNextCard()
        {
            BootToHome();
            UIManager ui = UIManager.GetInstance();
            StepFrames(() => ui.IsCurrentScene(UIManager.ViewScene.MyPage) && MyPageMenu.Instance.IsSetupComplete);
            ui._Footer._underButtons[4].SendMessage("OnClick");
            Click("_cardListButton");
            Click("AllCardGrid/100011010");
            Func<string> name = () => GameObject.Find("CardDetailPrefab(Clone)/_nameValueLabel")?.GetComponent<UILabel>().text;
            StepFrames(() => name() == "Goblin");
            // No boss rush icon on a plate of the card list.
            Assert.Null(GameObject.Find("AllCardGrid/100011010/_bossRushIconSprite"));
            DragAcross("CardDetailPrefab(Clone)/Frame", -500f);
            StepFrames(() => name() == "Fighter", 300);
        }

        // A finger across the object once it has moved in, as the player's drag moves it (NGUI's touch on it): down, dx pixels over five frames, held, up.
        private static void DragAcross(string path, float dx)
        {
            Step(() => GameObject.Find(path) != null, path);
            PlayerLoopRunner.RunFrames(60);
            GameObject go = GameObject.Find(path);
            Camera camera = UIManager.GetInstance().getCamera();
            Vector2 start = camera.WorldToScreenPoint(go.transform.position);
            UICamera.ProcessTouch(go, camera, start, true, false);
            PlayerLoopRunner.RunFrames(3);
            for (int i = 1; i <= 5; i++)
            {
                UICamera.ProcessTouch(go, camera, start + new Vector2(dx * i / 5f, 0f), false, false);
                PlayerLoopRunner.RunFrames(i == 5 ? 4 : 1);
            }
            UICamera.ProcessTouch(go, camera, start + new Vector2(dx, 0f), false, true);
        }

        // A page's panels take taps once they have moved in.
        private static void Click(string path)
        {
            Step(() => GameObject.Find(path) != null, path);
            PlayerLoopRunner.RunFrames(60);
            GameObject.Find(path).SendMessage("OnClick");
        }

        [Fact]
        public void BootShowsTheTitle_AndATapSignsUpThroughToTheHomeScreen()
        {
            string named = BootToHome();
            Assert.Equal("Taro", named);
            Assert.Equal("Taro", Wizard.PlayerStaticData.UserName);
            Assert.NotNull(UIManager.GetInstance().GetView(UIManager.ViewScene.MyPage));
            Assert.Equal(100, Wizard.Data.Load.data._userTutorial.tutorial_step);
        }

        /// <summary>
        /// A reset from inside a room (the error dialogs' back-to-title) clears what the classes' reset
        /// hooks hold: the room's connection is dropped and the prefs cache is read anew; the title shows
        /// and a tap reaches the home again.
        /// </summary>
        [Fact]
        public void BackToTitleFromARoom_DropsTheRoomAndThePrefsCache_AndTheStartReachesHomeAgain()
        {
            BootToHome();
            UIManager ui = UIManager.GetInstance();
            Step(() => ui.IsCurrentScene(UIManager.ViewScene.MyPage) && MyPageMenu.Instance.IsSetupComplete);
            ui._Footer._underButtons[2].SendMessage("OnClick");
            // The player's rank shows on the rank match's card.
            Step(() => GameObject.Find("_rankMatchButton") != null, "battle tab");
            Assert.NotNull(GameObject.Find("_rankMatchCardPanel/_rankIcon"));
            Click("_roomMatchButton");
            // The room menu shows without the free and rank matches' buttons, hidden with their card panels, nor the rank.
            Step(() => GameObject.Find("_roomCreateButton") != null && GameObject.Find("_freeMatchCardPanel") == null && GameObject.Find("_rankMatchCardPanel") == null, "room menu");
            Assert.Null(GameObject.Find("_freeMatchButton"));
            Assert.Null(GameObject.Find("_rankMatchButton"));
            Assert.Null(GameObject.Find("_rankIcon"));
            // The top bar's title follows the page shown: the room menu's, then none on the home, then the room menu's again.
            Func<string> title = () => GameObject.Find("MyPage/_myPageLayerRoot/TopBar/_titleLabel").GetComponent<UILabel>().text;
            Assert.Equal("RoomBattle_0001", title());
            ui._Footer._underButtons[0].SendMessage("OnClick");
            Step(() => GameObject.Find("_roomCreateButton") == null && GameObject.Find("_giftButton") != null, "home");
            Assert.Equal("", title());
            ui._Footer._underButtons[2].SendMessage("OnClick");
            Click("_roomMatchButton");
            Step(() => GameObject.Find("_roomCreateButton") != null, "room menu again");
            Assert.Equal("RoomBattle_0001", title());
            foreach (string button in new[] { "_roomCreateButton", "_roomCreateNormalBattleButton", "DialogPrefab(Clone)/button1" })
            {
                Click(button);
            }
            Step(() => Wizard.RoomMatch.RoomBase.IsConnectControllerActive(), "room");
            Wizard.PlayerPrefsCache cache = Wizard.PlayerPrefsCache.Instance;

            Toolbox.NetworkManager.ReturnToTitle();
            Step(() => GameObject.Find("BtnTouchStart") != null, "title");
            Assert.False(Wizard.RoomMatch.RoomBase.IsConnectControllerActive());
            Assert.NotSame(cache, Wizard.PlayerPrefsCache.Instance);
            Assert.Null(StartToHome());
        }

        /// <summary>
        /// An account takeover's last OK on the title resets to a title made anew: its fade opens and it
        /// shows the id taken over (set by the takeover's answer).
        /// </summary>
        [Fact]
        public void TakeoverResetOnTheTitle_ShowsAClearTitleWithTheTakenId()
        {
            new GameObject("BootSystem").AddComponent<BootSystem>();
            Step(() => GameObject.Find("BtnTouchStart") != null && UIManager.GetInstance().IsFadeIn);
            Certification.ViewerId = 100000042;
            Wizard.AccountTransferHelper.AccountMigrationResultReset();
            Step(() => GameObject.Find("UserIDLabel")?.GetComponent<UILabel>().text == "ID: 100 000 042" && UIManager.GetInstance().IsFadeIn, "clear title");
            Assert.Null(GameObject.Find("FadeSprite"));
        }

        /// <summary>
        /// A program left running past midnight: the home opened again after the server's day moved on
        /// shows the login bonus dialog, whose button goes back to the title; the start from there gives
        /// the day's login bonus.
        /// </summary>
        [Fact]
        public void HomeAfterADayChange_ShowsTheLoginBonusDialog_ItsButtonGoesToTheTitleForTheDaysBonus()
        {
            BootToHome();
            UIManager ui = UIManager.GetInstance();
            StepFrames(() => ui.IsCurrentScene(UIManager.ViewScene.MyPage) && MyPageMenu.Instance.IsSetupComplete);
            Assert.Null(ui.NowOpenDialog);
            _server.DaysAhead++;
            ui._Footer._underButtons[6].SendMessage("OnClick");
            Click("_btnProfile");
            StepFrames(() => ui.IsCurrentScene(UIManager.ViewScene.Profile));
            Click("Profile/TopBar/BackButton");
            StepFrames(() => ui.IsCurrentScene(UIManager.ViewScene.MyPage) && ui.NowOpenDialog != null);
            DialogBase dialog = ui.NowOpenDialog;
            Assert.Equal("Dia_LoginBonus_001_Title", dialog.transform.Find("_titleLabel").GetComponent<UILabel>().text);
            dialog.button1.gameObject.SendMessage("OnClick");
            StepFrames(() => GameObject.Find("BtnTouchStart") != null);
            StepFrames(() =>
            {
                GameObject.Find("BtnTouchStart").SendMessage("OnClick");
                return ui.NowOpenDialog != null;
            });
            // The account link offer, skipped.
            ui.NowOpenDialog.button2.gameObject.SendMessage("OnClick");
            StepFrames(() => ui.IsCurrentScene(UIManager.ViewScene.LoginBonus));
            Assert.True(Wizard.Data.Load.data.IsExistLoginBonusData());
        }

        // Waits a count of frames at most (each with a pause for the server's answers).
        private static void StepFrames(Func<bool> done, int frames = 20000)
        {
            for (int i = 0; i < frames && !done(); i++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "not reached in " + frames + " frames in " + UIManager.GetInstance()?.GetCurrentScene());
        }

        // Boots, taps the title and answers the first-start dialogs until the home opens; gives the name typed.
        private string BootToHome()
        {
            new GameObject("BootSystem").AddComponent<BootSystem>();
            return StartToHome();
        }

        private string StartToHome()
        {
            Step(() => GameObject.Find("BtnTouchStart") != null);
            Assert.StartsWith("Ver.", GameObject.Find("VersionIDLabel").GetComponent<UILabel>().text);
            // The start button takes a tap once the title has shown its notices.
            Step(() =>
            {
                GameObject.Find("BtnTouchStart").SendMessage("OnClick");
                return UIManager.GetInstance().NowOpenDialog != null;
            });

            // The first start asks for the language (and confirms it), offers the account link
            // (skipped), asks for the player's name and confirms it; each is a dialog.
            string named = null;
            Func<bool> home = () => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.MyPage);
            while (true)
            {
                Step(() => home() || UIManager.GetInstance().NowOpenDialog != null);
                DialogBase dialog = UIManager.GetInstance().NowOpenDialog;
                if (dialog == null)
                {
                    break;
                }
                string title = dialog.transform.Find("_titleLabel").GetComponent<UILabel>().text;
                if (title == "Title_0001")
                {
                    dialog.InputAreaObjs.GetComponent<UIInput>().value = named = "Taro";
                }
                dialog.transform.Find(title == "Account_0082" ? "button2" : "button1").gameObject.SendMessage("OnClick");
                Step(() => dialog == null || !dialog.IsOpen());
            }
            return named;
        }
    }
}
