/*
 * Drives the game's home screens end to end under xunit, against a GameServer.Server started in
 * this process on a free port. Each class's constructor starts that server, points the application
 * server URL environment variable at it, clears the player loop and PlayerPrefs, and logs in.
 * Dispose reverses those steps and restores the URL the process had before. Both classes join the
 * "PlayerPrefs" collection, so xunit never runs them in parallel while they share the environment,
 * PlayerPrefs and static fields. Tests step PlayerLoopRunner frame by frame, send "OnClick" to
 * objects found by path, and poll with RunFramesUntil until the expected state appears.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Cards and decks job against the server stand-in: the card screen's CardMake with nothing to
    /// destroy.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class HomeRoundTripTests : IDisposable
    {
        private const int CARD_ID = 100011010;

        /// <summary>
        /// xunit builds a new instance for each Fact, so every test gets its own server, login and
        /// PlayerPrefs wipe.
        /// </summary>
        private readonly GameServer.Server _server = new GameServer.Server();
        /// <summary>
        /// Read when the field is initialised, before the constructor overwrites the variable, so
        /// Dispose can put back whatever was there, including null.
        /// </summary>
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly NetworkManager _manager;

        public HomeRoundTripTests()
        {
            _server.Start(GameServer.Server.FreePort());
            // Set before any network object exists or any request is sent, so every request in the
            // test goes to this server.
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            // Reset both here and in Dispose, so the frames a test steps begin and end with a
            // reset runner.
            PlayerLoopRunner.Reset();
            GameObject boot = new GameObject("Network");
            // One GameObject carries both managers, and the DeviceManager is published to Toolbox
            // before the NetworkManager is added.
            Toolbox.DeviceManager = boot.AddComponent<DeviceManager>();
            _manager = boot.AddComponent<NetworkManager>();
            Certification.InitializeFileds();
            // Wiping prefs before login means the login starts from empty saved data, not from
            // what an earlier test stored.
            PlayerPrefs.DeleteAll();
            _manager.Certification();
            // _certification is read only after Certification() has run on the manager.
            Certification certification = _manager._certification;
            // Login is a coroutine, so it only advances when frames are stepped; RunFramesUntil
            // drives it to IsLoginDone.
            _manager.StartCoroutine(certification.Login());
            RunFramesUntil(() => certification.IsLoginDone);
        }

        public void Dispose()
        {
            PlayerLoopRunner.Reset();
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            _server.Stop();
        }

        /// <summary>
        /// Checks done before each frame, so a condition that already holds runs no frame. There
        /// are at most 10000 steps, each followed by a 1 ms sleep, so wall-clock time also passes
        /// between frames. The final Assert re-checks done, so a condition still false after the
        /// last step fails the test with "timed out".
        /// </summary>
        private static void RunFramesUntil(Func<bool> done)
        {
            for (int step = 0; !done() && step < 10000; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out");
        }

        [Fact]
        public void DestroyingAnEmptySet_EndsAtOnceWithoutTheServer()
        {
            CardMake make = new GameObject("CardList").AddComponent<CardMake>();
            bool finished = false;
            bool closed = false;
            make.OnClose = () => closed = true;
            // The only card is given a count of 0, so there is nothing to destroy. No frame is
            // stepped, so both callbacks must run inside StartDestructAll itself. IsConnecting
            // being false confirms that no request was started.
            make.StartDestructAll(new Dictionary<int, int> { { CARD_ID, 0 } }, () => finished = true);
            Assert.True(finished);
            Assert.True(closed);
            Assert.False(make.IsConnecting);
        }
    }
}

namespace Game.Tests
{
    /// <summary>
    /// The home screens in the player loop: the program boots as the player starts it, logs in
    /// against the server stand-in, and its screens open through UIManager.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class HomeScreenTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);

        private const int CARD_ID = 100011010;
        private const int OTHER_CARD_ID = 100011020;

        public HomeScreenTests()
        {
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            PlayerLoopRunner.Reset();
            PlayerPrefs.DeleteAll();
            // Walks up from the test binary's directory until an ancestor contains src/Resources.
            // If none does, GetDirectoryName eventually yields null and Path.Combine throws
            // ArgumentNullException.
            string dir = AppContext.BaseDirectory;
            while (!System.IO.Directory.Exists(System.IO.Path.Combine(dir, "src", "Resources")))
            {
                dir = System.IO.Path.GetDirectoryName(dir);
            }
            // A static setting; Dispose sets it back to null.
            Resources.ResourcesRoot = System.IO.Path.Combine(dir, "src", "Resources");
            Certification.InitializeFileds();
            // Here the program boots as a whole, and the NetworkManager is taken from Toolbox once
            // the boot has finished, rather than built by hand.
            BootSystem boot = new GameObject("BootSystem").AddComponent<BootSystem>();
            RunFramesUntil(() => boot.IsBootFinished);
            NetworkManager manager = Toolbox.NetworkManager;
            manager.Certification();
            manager.StartCoroutine(manager._certification.Login());
            RunFramesUntil(() => manager._certification.IsLoginDone);
            // The load is sent after login so the client holds the player's data before cards are
            // made.
            var load = new LoadTask();
            load.SetParameter();
            Send(load);
            // Two copies of one card and one of another, made through the card screen's CardMake.
            CardMake make = new GameObject("CardDetail").AddComponent<CardMake>();
            // Counts OnCardBuy callbacks, so each craft can be awaited separately.
            int bought = 0;
            make.OnCardBuy = () => bought++;
            foreach (int id in new[] { CARD_ID, CARD_ID, OTHER_CARD_ID })
            {
                make.StartCardCraft(id);
                // Captured per pass because bought changes. The three passes wait for bought to
                // reach 1, 2 and 3, leaving two copies of CARD_ID and one of OTHER_CARD_ID, the
                // holdings the tests below rely on.
                int expected = bought + 1;
                RunFramesUntil(() => bought == expected);
            }
        }

        public void Dispose()
        {
            PlayerLoopRunner.Reset();
            Resources.ResourcesRoot = null;
            // The profile test sets this flag to true, so it is put back to false for later tests.
            Global.IS_LOAD_ALLDONE = false;
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            _server.Stop();
        }

        private static void RunFramesUntil(Func<bool> done)
        {
            for (int step = 0; !done() && step < 10000; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out");
        }

        /// <summary>
        /// Waits only until Connect invokes its callback; the result r is ignored, so a failed
        /// request also ends the wait.
        /// </summary>
        private static void Send(NetworkTask task)
        {
            bool ended = false;
            Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, r => ended = true));
            RunFramesUntil(() => ended);
        }

        [Fact]
        public void DeckList_OpensFromUIManager_AndADeckBuiltFromCardsIsSaved()
        {
            UIManager ui = UIManager.GetInstance();
            DeckListUI.ChangeSceneToDeckList(Format.Rotation);
            // Waiting for DeckGroupListData as well as the scene means the frames below are built
            // from loaded decks.
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.DeckList) && ((DeckListUI)ui.GetUiBaseOfCurrentScene()).DeckGroupListData != null);

            // The "create new" frame opens an empty deck in the editor.
            DeckUI createNew = null;
            // The assignment inside the lambda keeps the CreateNew frame once it appears, so it
            // need not be searched for again.
            RunFramesUntil(() => (createNew = ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<DeckUI>().FirstOrDefault(d => d.ViewType == DeckUI.eViewType.CreateNew)) != null);
            // DontRequireReceiver keeps SendMessage from raising an error if no component on the
            // frame handles OnClick.
            createNew.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.DeckCardEdit));
            var edit = (Wizard.DeckCardEdit.DeckCardEditUI)ui.GetUiBaseOfCurrentScene();
            // The new deck's ID is kept so the saved deck can be picked out of every group and
            // format later.
            int deckNo = edit.Bundle.Deck.GetDeckID();
            // The new deck takes its class in the class picker (the second button: Royal), then shows the neutral cards held.
            RunFramesUntil(() => ui.NowOpenDialog != null && ui.NowOpenDialog.GetComponentsInChildren<ClassSelectionButton>().Length == 8);
            DialogBase picker = ui.NowOpenDialog;
            picker.GetComponentsInChildren<ClassSelectionButton>()[1].gameObject.SendMessage("OnClick");
            // button1 confirms the chosen class.
            picker.button1.gameObject.SendMessage("OnClick");
            Assert.Equal((int)Wizard.Battle.Card.CardBasePrm.ClanType.ROYAL, edit.Bundle.Deck.GetDeckClassID());
            Assert.Equal("Royal", edit.DeckName);
            CardListTemplate[] shown = edit.GetComponentsInChildren<CardListTemplate>();
            // The editor lists each held card once, whatever its copy count, so the sorted IDs are
            // exactly the two cards crafted in the constructor.
            Assert.Equal(new[] { CARD_ID, OTHER_CARD_ID }, shown.Select(c => c.Id).OrderBy(id => id).ToArray());
            // A click adds a copy; a third copy is not owned.
            for (int i = 0; i < 3; i++)
            {
                shown.First(c => c.Id == CARD_ID).gameObject.SendMessage("OnClick");
            }
            shown.First(c => c.Id == OTHER_CARD_ID).gameObject.SendMessage("OnClick");
            Assert.Equal(3, edit.Bundle.TotalCardNum);
            // The deck's plates show their copies; a click on one takes a copy out.
            PlayerLoopRunner.Step();
            // Plates under _parentSelectionObj are named after card IDs.
            Func<int, Transform> deckPlate = id => edit.transform.Find("_parentSelectionObj/" + id);
            Assert.Equal("×2", deckPlate(CARD_ID).GetComponent<CardListTemplate>()._numLabel.text);
            // Clicking the OTHER_CARD_ID plate removes its only copy, so the total goes from 3 to
            // 2.
            deckPlate(OTHER_CARD_ID).gameObject.SendMessage("OnClick");
            Assert.Equal(2, edit.Bundle.TotalCardNum);
            edit.DeckName = "Forest";

            edit.OnPushSave();
            // The deck list kept from before shows its old frames at once; its loading goes once the decks asked for are in.
            Func<bool> loaded = () => !ui.LoadingViewManager.IsOpenAny();
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.DeckList) && loaded());
            // Single throws unless exactly one deck in all groups matches both the ID and
            // Rotation, so a duplicate saved deck also fails here.
            DeckData saved = DeckListUtility.DeckGroupDataBaseClone().SelectMany(g => g.DeckDataList).Single(d => d.GetDeckID() == deckNo && d.Format == Format.Rotation);
            Assert.Equal("Forest", saved.GetDeckName());
            Assert.Equal(new[] { CARD_ID, CARD_ID }, saved.GetCardIdList());
            // Seen again after home, the page in view shows each deck once: the saved deck and the "create new" frame.
            ui.ChangeViewScene(UIManager.ViewScene.MyPage);
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.MyPage) && loaded());
            DeckListUI.ChangeSceneToDeckList(Format.Rotation);
            // Keeps only active frames that hold a deck and whose parent sits at the local origin,
            // which limits the check to the page in view.
            Func<DeckUI[]> frames = () => ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<DeckUI>().Where(d => d.gameObject.activeInHierarchy && d.Deck != null && d.transform.parent.localPosition == Vector3.zero).ToArray();
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.DeckList) && loaded() && frames().Any(d => d.Deck.GetDeckID() == deckNo && d.ViewType == DeckUI.eViewType.Normal));
            // Sixty further frames give any late, duplicate frames time to appear before they are
            // counted.
            PlayerLoopRunner.RunFrames(60);
            // Exactly two frames must remain: one Normal for the saved deck and one CreateNew.
            Assert.Equal(new[] { DeckUI.eViewType.Normal, DeckUI.eViewType.CreateNew }, frames().Select(d => d.ViewType).OrderBy(v => v).ToArray());
            // The saved deck opens in the editor again, whose top bar goes back to the deck list.
            frames().Single(d => d.ViewType == DeckUI.eViewType.Normal).gameObject.SendMessage("OnClick");
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.DeckCardEdit));
            ui.GetUiBaseOfCurrentScene().transform.Find("TopBar/BackButton").gameObject.SendMessage("OnClick");
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.DeckList));
        }

        [Fact]
        public void ProfileMissionsAndSettings_OpenFromTheHomeMenus()
        {
            UIManager ui = UIManager.GetInstance();
            // The other-menu's profile button, after the title's set-up.
            Global.IS_LOAD_ALLDONE = true;
            ui.ChangeViewScene(UIManager.ViewScene.Profile);
            // Its pages are built when the first is shown (from the page before them, -1).
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.Profile) && ((Wizard.UI.Profile.ProfileUI)ui.GetUiBaseOfCurrentScene()).PrevPageNo == -1);
            Assert.True(ui.IsFooterMenuVisible);
            // The degree held from the start (the degree master's first) is chosen in the degree dialog and kept by the server.
            var mainPage = ui.GetUiBaseOfCurrentScene().GetComponentInChildren<Wizard.UI.Profile.MainPage>();
            mainPage.transform.Find("_obj_degreeChangeBtn").gameObject.SendMessage("OnClick");
            DialogBase degrees = ui.NowOpenDialog;
            RunFramesUntil(() => degrees.IsOpen());
            // One frame is stepped after the dialog opens, before its items are searched.
            PlayerLoopRunner.Step();
            // Single fails unless exactly one item has key "1". Its _notSelectableCover being
            // inactive is what marks it as selectable.
            Transform degree = degrees.GetComponentsInChildren<FilteringImageSelectionItem>().Single(i => i.Data != null && i.Data._key == "1").transform;
            Assert.False(degree.Find("_notSelectableCover").gameObject.activeSelf);
            degree.gameObject.SendMessage("OnClick");
            degrees.button1.gameObject.SendMessage("OnClick");
            // Checked first on the client's static data, then on the server's record of the same
            // viewer, so the choice must have reached the server.
            RunFramesUntil(() => PlayerStaticData.UserDegreeID == 1);
            Assert.Equal(1, _server.GetUser(Certification.ViewerId).DegreeId);

            // The home's mission button: the missions are asked for, then the screen opens on them.
            MissionInfoTask missionTask = GameMgr.GetIns().GetMissionInfoTask();
            missionTask.SetParameter();
            bool opened = false;
            // The scene changes only inside Connect's callback, so the mission screen opens after
            // the mission data is in. OnFinishChangeView then ends the wait.
            Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(missionTask, r =>
                ui.ChangeViewScene(UIManager.ViewScene.Mission, new UIManager.ChangeViewSceneParam { OnFinishChangeView = () => opened = true })));
            RunFramesUntil(() => opened);
            var missions = (MissionUI)ui.GetUiBaseOfCurrentScene();
            // The first UILabel of each item, inactive ones included, must match the server's
            // mission list in the same order.
            Assert.Equal(GameServer.Server.MISSIONS, missions.Items.Select(m => m.GetComponentsInChildren<UILabel>(true)[0].text).ToArray());
            // Three items: the first is cleared and the other two are running.
            Assert.Equal(new[] { AchievementWindowBase.AchievementType.Clear, AchievementWindowBase.AchievementType.Running, AchievementWindowBase.AchievementType.Running }, missions.Items.Select(m => m.Type));

            // The other-menu's settings button opens the options window; sound turned off there is
            // still off when the window opens again.
            Func<DialogBase> open = () => Wizard.Dialog.Setting.SettingBase.CreateDialog(Wizard.Dialog.Setting.SettingBase.Type.NORMAL);
            // The search includes inactive objects, so the toggle is found even while its window
            // is hidden.
            Func<DialogBase, UIToggle> soundToggle = d => d.GetComponentInChildren<Wizard.OptionSettingWindow>(true).transform.Find("_soundVisualRoot/SOUND/_toggle").GetComponent<UIToggle>();
            DialogBase settings = open();
            RunFramesUntil(() => settings.IsOpen());
            Assert.Same(settings, ui.NowOpenDialog);
            Assert.True(soundToggle(settings).value);
            soundToggle(settings).gameObject.SendMessage("OnClick");
            settings.button1.gameObject.SendMessage("OnClick");
            // Unity's overloaded == reports a destroyed object as null, so this waits until the
            // confirmed dialog is destroyed.
            RunFramesUntil(() => settings == null);
            DialogBase again = open();
            RunFramesUntil(() => again.IsOpen());
            Assert.False(soundToggle(again).value);
        }

        [Fact]
        public void LoginBonusOfTheNextDay_LaysItsRewardsOutInBalancedRows()
        {
            // The next day's first load brings the login bonus (seven days of rewards, the second one today's).
            GameServer.Server.User user = _server.GetUser(Certification.ViewerId);
            // The tutorial is marked done and the last bonus set to yesterday in UTC with a count
            // of 1. The load below then brings the next day's bonus.
            user.TutorialStep = GameServer.Server.TUTORIAL_DONE_STEP;
            user.LastBonusDay = DateTime.UtcNow.Date.AddDays(-1);
            user.BonusCount = 1;
            var load = new LoadTask();
            load.SetParameter();
            Send(load);
            Assert.True(Wizard.Data.Load.data.IsExistLoginBonusData());

            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.LoginBonus);
            Wizard.UI.LoginBonus.Item[] items = null;
            // The ?. covers frames in which no scene UI exists yet. Only items under a UIGrid are
            // counted, and the wait holds until all seven are placed.
            RunFramesUntil(() => (items = ui.GetUiBaseOfCurrentScene()?.GetComponentsInChildren<Wizard.UI.LoginBonus.Item>().Where(i => i.GetComponentInParent<UIGrid>() != null).ToArray()) != null && items.Length == 7);
            // The row template holds six a line (a blank placeholder's places): seven rewards go in two balanced rows.
            Assert.Equal(new[] { 4, 3 }, items.GroupBy(i => i.transform.parent).Select(g => g.Count()).ToArray());
        }

        [Fact]
        public void CardList_OpensFromUIManager_OnTheCardsHeld()
        {
            // The red ether to create a card, as the load gives it.
            _server.GetUser(Certification.ViewerId).Goods[(GameServer.Server.GOODS_RED_ETHER, 0)] = 50;
            var load = new LoadTask();
            load.SetParameter();
            Send(load);
            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.CardAllList);
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.CardAllList) && ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<CardListTemplate>().Length > 0);
            CardListTemplate[] shown = ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<CardListTemplate>();
            Assert.Equal(new[] { CARD_ID, OTHER_CARD_ID }, shown.Select(c => c.Id).OrderBy(id => id).ToArray());

            // A tap opens the card's detail; its destruct button (confirmed) gives the card's red ether,
            // its craft button takes it, and the held red ether label counts to the new balance.
            shown.First(c => c.Id == OTHER_CARD_ID).gameObject.SendMessage("OnClick");
            CardDetailUI detail = ui.GetUiBaseOfCurrentScene().GetComponentInChildren<CardDetailUI>();
            UILabel have = detail.RedEtherHaveValueLabel;
            // Waits until the detail's label shows the client's balance before starting from that
            // balance.
            RunFramesUntil(() => have.text == PlayerStaticData.UserRedEtherCount.ToString());
            int ether = PlayerStaticData.UserRedEtherCount;
            // Clicks a button under _craftPanel, then confirms with the dialog's button1.
            Action<string> push = button =>
            {
                detail.transform.Find("_craftPanel/" + button).gameObject.SendMessage("OnClick");
                ui.NowOpenDialog.button1.gameObject.SendMessage("OnClick");
            };
            push("_destructButton");
            // Destroying the one OTHER_CARD_ID drops its count to 0 and adds 10. Starting from 50,
            // the label reads 60.
            RunFramesUntil(() => PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Card, OTHER_CARD_ID) == 0 && have.text == (ether + 10).ToString());
            // Thirty frames pass before the craft button is pressed.
            PlayerLoopRunner.RunFrames(30);
            push("_craftButton");
            // Crafting takes 50, so the label reads 50 + 10 − 50 = 10 and one copy is held again.
            RunFramesUntil(() => PlayerStaticData.GetHaveUserGoods(UserGoods.Type.Card, OTHER_CARD_ID) == 1 && have.text == (ether + 10 - 50).ToString());
            // Too little red ether left for another: the craft button is disabled.
            Assert.False(detail.transform.Find("_craftPanel/_craftButton").GetComponent<UIButton>().isEnabled);
        }

        [Fact]
        public void CardList_BackWithACardsDetailOpen_ClosesTheDetailFirst()
        {
            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.CardAllList);
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.CardAllList) && ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<CardListTemplate>().Length > 0);
            var list = (CardAllListUI)ui.GetUiBaseOfCurrentScene();
            list.GetComponentsInChildren<CardListTemplate>().First(c => c.Id == CARD_ID).gameObject.SendMessage("OnClick");
            PlayerLoopRunner.RunFrames(60);
            // The detail is a clone placed under the list, not a separate scene.
            GameObject detail = list.transform.Find("CardDetailPrefab(Clone)").gameObject;
            Assert.True(detail.activeSelf);
            // The first Back closes the detail and keeps the list; the second leaves it.
            GameObject back = list.transform.Find("TopBar/BackButton").gameObject;
            back.SendMessage("OnClick");
            // Sixty frames after the first Back, the detail is hidden while the scene is still
            // CardAllList.
            PlayerLoopRunner.RunFrames(60);
            Assert.False(detail.activeSelf);
            Assert.True(ui.IsCurrentScene(UIManager.ViewScene.CardAllList));
            back.SendMessage("OnClick");
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.MyPage));
        }

        [Fact]
        public void CardList_IsFilteredByClassAndCost_InItsFilterMenu()
        {
            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.CardAllList);
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.CardAllList) && ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<CardListTemplate>().Length > 0);
            var list = (CardAllListUI)ui.GetUiBaseOfCurrentScene();
            // The craft list holds every class; its sorting button opens the filter menu.
            list.transform.Find("BtnCardCraft").gameObject.SendMessage("OnPress", true);
            // For both held cards, Id / 100000 % 10 is 0 (100011010 / 100000 = 1000, 1000 % 10 =
            // 0). A nonzero value therefore means the list now holds cards beyond those owned.
            RunFramesUntil(() => list.GetComponentsInChildren<CardListTemplate>().Any(c => c.Id / 100000 % 10 != 0));
            list.transform.Find("CardSortingButton").gameObject.SendMessage("OnClick");
            FilterController filter = ui.NowOpenDialog.GetComponentInChildren<FilterController>();
            filter.transform.Find("_classToggles2").gameObject.SendMessage("OnClick");
            filter.transform.Find("_costToggles2").gameObject.SendMessage("OnClick");
            CardMaster master = CardMaster.GetInstance();
            // Each shown card is mapped to its master parameters through CardMaster, so Clan and
            // Cost come from the master data.
            Func<CardParameter[]> shown = () => list.GetComponentsInChildren<CardListTemplate>().Select(c => master.GetCardParameterFromId(c.Id)).ToArray();
            // Waits until the list is non-empty and every card has Clan 2. The cost is then
            // checked on that same list.
            RunFramesUntil(() => shown().Length > 0 && shown().All(p => (int)p.Clan == 2));
            Assert.All(shown(), p => Assert.Equal(2, p.Cost));
        }

        [Fact]
        public void BeginnerMissions_OpenedAgainAfterHome_ShowOneTopBar()
        {
            UIManager ui = UIManager.GetInstance();
            // Two visits, because the single-TopBar check must also hold after returning from
            // home.
            for (int visit = 0; visit < 2; visit++)
            {
                ui.ChangeViewScene(UIManager.ViewScene.BeginnerMission);
                RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.BeginnerMission) && ui.GetUiBaseOfCurrentScene().transform.Find("TopBar/BackButton") != null);
                // Inactive objects are counted too, so a hidden second TopBar also fails Single.
                Assert.Single(ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<TopBar>(true));
                ui.GetUiBaseOfCurrentScene().transform.Find("TopBar/BackButton").gameObject.SendMessage("OnClick");
                RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.MyPage));
            }
        }

        [Fact]
        public void BeginnerMissions_TwoRowsFittingTheView_SpringBackToTheTopAfterADrag_WithNoEmptyRow()
        {
            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.BeginnerMission);
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.BeginnerMission) && ui.GetUiBaseOfCurrentScene().transform.Find("TopBar/BackButton") != null);
            // The rows shown (of the four recycled plates), by their height under the screen's root.
            Transform list = ui.GetUiBaseOfCurrentScene().transform.Find("_scrollView/_wrapContent");
            // Adds the parent's local y to each active plate's local y, so the row heights include
            // the scrolling of the list itself.
            Func<float[]> rows = () => list.Cast<Transform>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.localPosition.y + list.parent.localPosition.y).ToArray();
            RunFramesUntil(() => rows().Length > 0);
            // Thirty more frames let the rows settle before the reference heights are taken.
            PlayerLoopRunner.RunFrames(30);
            float[] top = rows();
            Assert.Equal(2, top.Length);
            // A finger on the first row, 200 pixels down, then up: the list is back at its top, its two rows alone.
            foreach (float dy in new[] { -200f, 200f })
            {
                // Each drag starts on the first active plate. The 300 frames after it let the list
                // spring back before the heights are compared exactly with the first ones.
                ShopScreenTests.DragUp(list.Cast<Transform>().First(t => t.gameObject.activeInHierarchy).gameObject, dy);
                PlayerLoopRunner.RunFrames(300);
                Assert.Equal(top, rows());
            }
        }

        [Fact]
        public void CardList_ItsFilterMenuOpensAndFilters_OnASecondVisit()
        {
            UIManager ui = UIManager.GetInstance();
            // Shared by both visits: the right scene must be current and at least one card plate
            // present.
            Func<bool> listShown = () => ui.IsCurrentScene(UIManager.ViewScene.CardAllList) && ui.GetUiBaseOfCurrentScene().GetComponentsInChildren<CardListTemplate>().Length > 0;
            ui.ChangeViewScene(UIManager.ViewScene.CardAllList);
            RunFramesUntil(listShown);
            // Left by its top bar for home and opened again: the filter menu is there with its class toggles.
            ui.GetUiBaseOfCurrentScene().transform.Find("TopBar/BackButton").gameObject.SendMessage("OnClick");
            RunFramesUntil(() => ui.IsCurrentScene(UIManager.ViewScene.MyPage));
            ui.ChangeViewScene(UIManager.ViewScene.CardAllList);
            RunFramesUntil(listShown);
            var list = (CardAllListUI)ui.GetUiBaseOfCurrentScene();
            // The same digit as in the class-and-cost test: 0 for both held cards.
            Func<int[]> classes = () => list.GetComponentsInChildren<CardListTemplate>().Select(c => c.Id / 100000 % 10).ToArray();
            list.transform.Find("BtnCardCraft").gameObject.SendMessage("OnPress", true);
            RunFramesUntil(() => classes().Any(c => c != 0));
            list.transform.Find("CardSortingButton").gameObject.SendMessage("OnClick");
            ui.NowOpenDialog.GetComponentInChildren<FilterController>().transform.Find("_classToggles2").gameObject.SendMessage("OnClick");
            // After toggle 2 the list must be non-empty and every card's digit must equal 2.
            RunFramesUntil(() => classes().Length > 0 && classes().All(c => c == 2));
        }
    }
}
