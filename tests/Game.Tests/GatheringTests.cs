using System;
using System.Diagnostics;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Gatherings in the player loop: the program boots and logs in against the server stand-in,
    /// the gathering screen joins another user's gathering by its six-digit id, and a tournament's bracket is read
    /// as the program reads it (GatheringTournamentInfoTask), and an open chat hears of the gathering's events as it polls.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class GatheringTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);

        public GatheringTests()
        {
            _server.Start(GameServer.Server.FreePort());
            _server.Realtime = new GameServer.RealtimeServer();
            _server.Realtime.UseUsersOf(_server);
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            PlayerLoopRunner.Reset();
            PlayerPrefs.DeleteAll();
            string dir = AppContext.BaseDirectory;
            while (!System.IO.Directory.Exists(System.IO.Path.Combine(dir, "src", "Resources")))
            {
                dir = System.IO.Path.GetDirectoryName(dir);
            }
            Resources.ResourcesRoot = System.IO.Path.Combine(dir, "src", "Resources");
            Certification.InitializeFileds();
            BootSystem boot = new GameObject("BootSystem").AddComponent<BootSystem>();
            RunFramesUntil(() => boot.IsBootFinished);
            NetworkManager manager = Toolbox.NetworkManager;
            manager.Certification();
            manager.StartCoroutine(manager._certification.Login());
            RunFramesUntil(() => manager._certification.IsLoginDone);
            // The error dialogs' presenter, as the set-up scene gives it.
            manager.NetworkUI = NetworkUI.GetInstance();
        }

        public void Dispose()
        {
            PlayerLoopRunner.Reset();
            Resources.ResourcesRoot = null;
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            _server.Stop();
        }

        private static void RunFramesUntil(Func<bool> done)
        {
            for (int step = 0; !done() && step < 15000; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out");
        }

        private static GameObject Child(string name)
        {
            return UIManager.GetInstance().GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        //! The first button of the open dialog whose title is the text.
        private static GameObject Button1(string title)
        {
            return UnityEngine.Object.FindObjectsOfType<DialogBase>().Where(d => d.GetComponentsInChildren<UILabel>().Any(l => l.text == title))
                .Select(d => d.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == "button1")).FirstOrDefault(b => b != null);
        }

        private static void Search(string id)
        {
            Child("_idInput").GetComponent<UIInputWizard>().value = id;
            Child("_searchButton").SendMessage("OnClick");
        }

        [Fact]
        public void TheGatheringScreen_JoinsAGatheringByItsSixDigitId_AWrongIdRefused()
        {
            // Another user makes a free battle gathering (straight to the server): its id has six digits.
            string signup = _server.Handle("tool/signup", "{}", "master-udid", "0");
            string master = LitJson.JsonMapper.ToObject(signup)["data_headers"]["viewer_id"].ToString();
            string made = _server.Handle("gathering/create", "{\"join_member_limit\":8,\"is_master_joined\":1,\"deck_format\":1,\"battle_type\":1,\"watch_type\":1,"
                + "\"battle_hours\":2,\"gathering_type\":1,\"is_deck_entry\":0,\"tournament_format\":0}", "master-udid", master);
            string id = LitJson.JsonMapper.ToObject(made)["data"]["gathering"]["id"].ToString();
            Assert.Equal(6, id.Length);

            UIManager ui = UIManager.GetInstance();
            ui.ChangeViewScene(UIManager.ViewScene.Gathering);
            RunFramesUntil(() => Child("_searchButton") != null && Child("_searchButton").GetComponent<UIButton>().onClick.Count > 0);
            // An id no gathering has: the program's error dialog, and no confirmation.
            Search(id == "999999" ? "999998" : "999999");
            RunFramesUntil(() => Button1("ErrorHeader_DEFAULT") != null);
            Assert.Null(Button1("Gathering_Menu_0002"));
            Button1("ErrorHeader_DEFAULT").SendMessage("OnClick");
            // The gathering's id: its confirmation, whose join opens the gathering's page.
            Search(id);
            RunFramesUntil(() => Button1("Gathering_Menu_0002") != null);
            Button1("Gathering_Menu_0002").SendMessage("OnClick");
            RunFramesUntil(() => Child("_joiningRoot") != null);
            Assert.Null(Child("_entryRoot"));
        }

        private int SignUp()
        {
            return int.Parse(LitJson.JsonMapper.ToObject(_server.Handle("tool/signup", "{}", "u" + Guid.NewGuid(), "0"))["data_headers"]["viewer_id"].ToString());
        }

        private static T Connect<T>(T task) where T : BaseTask
        {
            bool ended = false;
            Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, r => ended = true));
            RunFramesUntil(() => ended);
            return task;
        }

        private TournamentRoundData[] Rounds()
        {
            return Connect(new GatheringTournamentInfoTask()).TournamentDataList.Single().Rounds.ToArray();
        }

        private static TournamentCellData.CellState StateOf(TournamentRoundData round, int viewerId)
        {
            return round.Cells.Single(c => c.ViewerId == viewerId).State;
        }

        [Fact]
        public void Tournament_PairsItsMembers_AndTheWinnerGoesOnToTheFinal()
        {
            // This player makes a single-elimination tournament that begins in two seconds; two others join it.
            int me = Certification.ViewerId, second = SignUp(), third = SignUp();
            long begin = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 2;
            string made = _server.Handle("gathering/create", "{\"join_member_limit\":4,\"is_master_joined\":1,\"gathering_type\":2,\"tournament_format\":1,\"battle_type\":1,\"deck_format\":2,\"watch_type\":2,\"battle_begin_timestamp\":" + begin + "}", "", me.ToString());
            string id = LitJson.JsonMapper.ToObject(made)["data"]["gathering"]["id"].ToString();
            _server.Handle("gathering/join", "{\"gathering_id\":\"" + id + "\"}", "", second.ToString());
            _server.Handle("gathering/join", "{\"gathering_id\":\"" + id + "\"}", "", third.ToString());
            while (DateTimeOffset.UtcNow.ToUnixTimeSeconds() <= begin) System.Threading.Thread.Sleep(100);
            // Its rule as the create sent it (Bo1, the API's unlimited), read as the program reads a gathering.
            BattleParameter rule = Connect(new GatheringGetSelfInfoTask(true)).Info.Rule.BattleParameterInstance;
            Assert.Equal(Wizard.RoomMatch.RoomConnectController.BattleRule.Bo1, rule.Rule);
            Assert.Equal(Format.Unlimited, rule.DeckFormat);

            // Three members in a bracket of four: this player meets the third, the second has an empty seat opposite and goes on.
            TournamentRoundData[] rounds = Rounds();
            Assert.Equal(3, rounds.Length);
            Assert.Equal(TournamentCellData.CellState.Active, StateOf(rounds[0], me));
            Assert.Equal(TournamentCellData.CellState.Active, StateOf(rounds[0], third));
            Assert.Equal(TournamentCellData.CellState.Win, StateOf(rounds[0], second));
            Assert.Equal(TournamentCellData.CellState.Unresolved, StateOf(rounds[1], second));
            Assert.Single(rounds[0].Watchs);

            // The third reports its battle lost: this player goes on to the final against the second.
            _server.Handle("gathering_room_battle/finish", "{\"battle_result\":0,\"class_id\":1}", "", third.ToString());
            rounds = Rounds();
            Assert.Equal(TournamentCellData.CellState.Win, StateOf(rounds[0], me));
            Assert.Equal(TournamentCellData.CellState.Lose, StateOf(rounds[0], third));
            Assert.Equal(TournamentCellData.CellState.Active, StateOf(rounds[1], me));
            Assert.Equal(TournamentCellData.CellState.Active, StateOf(rounds[1], second));
        }

        [Fact]
        public void ASingleEliminationBracket_ShowsNoWinnersOrLosersTabs_ItsCellsFromItsViewsTop()
        {
            // This player makes a single-elimination tournament that begins in two seconds; two others join it.
            long begin = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 2;
            string made = _server.Handle("gathering/create", "{\"join_member_limit\":4,\"is_master_joined\":1,\"gathering_type\":2,\"tournament_format\":1,\"battle_type\":1,\"deck_format\":2,\"watch_type\":2,\"battle_begin_timestamp\":" + begin + "}", "", Certification.ViewerId.ToString());
            string id = LitJson.JsonMapper.ToObject(made)["data"]["gathering"]["id"].ToString();
            foreach (int member in new[] { SignUp(), SignUp() }) _server.Handle("gathering/join", "{\"gathering_id\":\"" + id + "\"}", "", member.ToString());
            while (DateTimeOffset.UtcNow.ToUnixTimeSeconds() <= begin) System.Threading.Thread.Sleep(100);

            // The page's ranking shows the bracket under its single-elimination root, without the double elimination's tabs.
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering);
            RunFramesUntil(() => Child("_rankingButton") != null && Shown("Gathering_Chat_0007"));
            Child("_rankingButton").SendMessage("OnClick");
            RunFramesUntil(() => Child("_singleRoot") != null && Child("_cellPrefab") != null);
            Assert.Null(Child("_winnersButton"));
            Assert.Null(Child("_losersButton"));
            // Its cells lie in its view from the view's top (the first round's first cell's top there).
            UIScrollView view = NGUITools.FindInParents<UIScrollView>(Child("_cellPrefab"));
            Assert.Equal(view.panel.finalClipRegion.y + view.panel.finalClipRegion.w / 2, NGUIMath.CalculateRelativeWidgetBounds(view.transform, Child("_cellPrefab").transform).max.y, 1);
        }

        //! Whether an active label of the screen shows the text.
        private static bool Shown(string text)
        {
            return UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == text && l.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheMastersOpenChat_ShowsAMembersJoin_AndTheBattlesBeginTellsThePage()
        {
            // This player makes a free battle gathering whose battles begin in a few seconds, and opens its page (the chat).
            long begin = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 6;
            string made = _server.Handle("gathering/create", "{\"join_member_limit\":4,\"is_master_joined\":1,\"gathering_type\":1,\"battle_type\":1,\"deck_format\":1,\"watch_type\":1,\"battle_hours\":1,\"battle_begin_timestamp\":" + begin + "}", "", Certification.ViewerId.ToString());
            string id = LitJson.JsonMapper.ToObject(made)["data"]["gathering"]["id"].ToString();
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering);
            RunFramesUntil(() => Shown("Gathering_Chat_0003"));
            Assert.False(Shown("Gathering_Chat_0004"));

            // Another user joins: the open chat shows it as it polls, with no reopening.
            string other = LitJson.JsonMapper.ToObject(_server.Handle("tool/signup", "{}", "member-udid", "0"))["data_headers"]["viewer_id"].ToString();
            _server.Handle("gathering/join", "{\"gathering_id\":\"" + id + "\"}", "member-udid", other);
            RunFramesUntil(() => Shown("Gathering_Chat_0004"));

            // The battles begin: the page tells of it (the program's dialog back to the gathering menu).
            RunFramesUntil(() => Shown("Gathering_Chat_0009"));
        }

        [Fact]
        public void AMessageFromAnotherMember_LiesInTheOpenChatUnderTheEntryBeforeIt()
        {
            // This player makes a gathering and opens its page (the chat); another user joins it and writes in its chat.
            string made = _server.Handle("gathering/create", "{\"join_member_limit\":4,\"is_master_joined\":1,\"gathering_type\":1,\"battle_type\":1,\"deck_format\":1,\"watch_type\":1,\"battle_hours\":1}", "", Certification.ViewerId.ToString());
            string id = LitJson.JsonMapper.ToObject(made)["data"]["gathering"]["id"].ToString();
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering);
            RunFramesUntil(() => Shown("Gathering_Chat_0003"));
            string other = SignUp().ToString();
            _server.Handle("gathering/join", "{\"gathering_id\":\"" + id + "\"}", "", other);
            _server.Handle("gathering_chat/post", "{\"type\":0,\"message\":\"Hello\"}", "", other);

            // The open chat shows it as it polls: under the entry before it (the join), both within the log's view.
            RunFramesUntil(() => Shown("Hello"));
            ChatLogPlate[] plates = Child("_logRoot").GetComponentsInChildren<ChatLogPlate>();
            ChatLogPlate before = plates[plates.Length - 2], hello = plates[plates.Length - 1];
            UIPanel view = NGUITools.FindInParents<UIScrollView>(hello.gameObject).panel;
            Assert.True(hello.transform.position.y <= before.transform.position.y - before.Height);
            Assert.True(view.worldCorners[0].y < hello.transform.position.y && before.transform.position.y < view.worldCorners[2].y);
        }

        [Fact]
        public void AChatOpenedAgain_ShowsTheMessagesSinceItWasReadWithTheNewestAtTheViewsBottom()
        {
            // This player's gathering chat, longer than its view, is read; another member writes twice while the page shows its members.
            string made = _server.Handle("gathering/create", "{\"join_member_limit\":4,\"is_master_joined\":1,\"gathering_type\":1,\"battle_type\":1,\"deck_format\":1,\"watch_type\":1,\"battle_hours\":1}", "", Certification.ViewerId.ToString());
            string other = SignUp().ToString();
            _server.Handle("gathering/join", "{\"gathering_id\":\"" + LitJson.JsonMapper.ToObject(made)["data"]["gathering"]["id"] + "\"}", "", other);
            for (int i = 1; i <= 8; i++) _server.Handle("gathering_chat/post", "{\"type\":0,\"message\":\"m" + i + "\"}", "", other);
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering);
            RunFramesUntil(() => Shown("m8"));
            Child("_memberListButton").SendMessage("OnClick");
            RunFramesUntil(() => !Shown("m8"));
            _server.Handle("gathering_chat/post", "{\"type\":0,\"message\":\"m9\"}", "", other);
            _server.Handle("gathering_chat/post", "{\"type\":0,\"message\":\"m10\"}", "", other);

            // The chat opened again: the two unread messages fit the view, so the newest lies at its bottom.
            Child("_chatButton").SendMessage("OnClick");
            RunFramesUntil(() => Shown("m10"));
            PlayerLoopRunner.RunFrames(300);
            ChatLogPlate newest = Child("_logRoot").GetComponentsInChildren<ChatLogPlate>().Last();
            UIPanel view = NGUITools.FindInParents<UIScrollView>(newest.gameObject).panel;
            Assert.Equal(view.finalClipRegion.y - view.finalClipRegion.w / 2, NGUIMath.CalculateRelativeWidgetBounds(view.transform, newest.transform).min.y, 1);

            // The chat's tab tapped again while the chat is open, the page's reply in before the next frame (the new
            // chat starts in the frame whose end ends the old one): the new chat takes its replies, its log, another
            // member's post as it polls, and this player's own message.
            int asked = _server.Log.Count;
            Child("_chatButton").SendMessage("OnClick");
            for (int i = 0; i < 2000 && _server.Log.Count == asked; i++) System.Threading.Thread.Sleep(1);
            System.Threading.Thread.Sleep(100);
            _server.Handle("gathering_chat/post", "{\"type\":0,\"message\":\"m11\"}", "", other);
            RunFramesUntil(() => Shown("m11"));
            Assert.True(Shown("m10"));
            Child("_buttonStartInput").SendMessage("OnClick");
            RunFramesUntil(() => Child("_uiInputPC") != null);
            UIInputWizard input = Child("_uiInputPC").GetComponent<UIInputWizard>();
            input.value = "mine";
            Child("_buttonSendMessage").SendMessage("OnClick");
            RunFramesUntil(() => Child("_logRoot").GetComponentsInChildren<UILabel>().Any(l => l.text == "mine"));
            Assert.Equal("", input.value);
        }

        [Fact]
        public void AMemberOfAStoppedGathering_TheArenaPageOffersItsPageNotAnEntry()
        {
            JoinAGatheringItsMasterStops();

            // The arena page's convention card: the member's gathering menu, its page's button alone.
            OpenTheArenasConventionCard();
            RunFramesUntil(() => Child("_moveGatheringPageButton") != null);
            Assert.Null(Child("_gatheringEntryButton"));
            Child("_moveGatheringPageButton").SendMessage("OnClick");
            RunFramesUntil(() => Child("_interruptOrLeaveUI") != null);
        }

        //! Another user makes a gathering, this player (and the other viewers) join it and its master stops it.
        private void JoinAGatheringItsMasterStops(params string[] others)
        {
            string master = SignUp().ToString();
            string made = _server.Handle("gathering/create", "{\"join_member_limit\":4,\"is_master_joined\":1,\"gathering_type\":1,\"battle_type\":1,\"deck_format\":1,\"watch_type\":1,\"battle_hours\":1}", "", master);
            string id = LitJson.JsonMapper.ToObject(made)["data"]["gathering"]["id"].ToString();
            _server.Handle("gathering/join", "{\"gathering_id\":\"" + id + "\"}", "", Certification.ViewerId.ToString());
            foreach (string other in others)
                _server.Handle("gathering/join", "{\"gathering_id\":\"" + id + "\"}", "", other);
            _server.Handle("gathering/interrupt", "{}", "", master);
        }

        //! Saves this player's (or the viewer's) deck no. 1, "Mine" (or the name; a shipped deck's cards); gives its viewer id.
        private string SaveADeckOfItsOwn(string me = null, string name = "Mine")
        {
            me = me ?? Certification.ViewerId.ToString();
            var deck = System.Text.Json.Nodes.JsonNode.Parse(_server.Handle("deck/info", "{}", "", me))["data"]["default_deck_list"].AsArray().First(d => (string)d["deck_name"] == "starter_forest");
            deck["deck_no"] = 1;
            deck["deck_name"] = name;
            _server.Handle("deck/update", deck.ToJsonString(), "", me);
            return me;
        }

        [Fact]
        public void AMemberOfAStoppedGathering_SharesItsDeckInTheChat()
        {
            // This player has a deck of its own ("Mine": a shipped deck's cards) and is a member of a stopped gathering.
            SaveADeckOfItsOwn();
            JoinAGatheringItsMasterStops();

            // The finished page's chat: the deck share lists the player's decks; the deck picked and confirmed is posted to the chat.
            OpenTheArenasConventionCard();
            RunFramesUntil(() => Child("_moveGatheringPageButton") != null);
            Child("_moveGatheringPageButton").SendMessage("OnClick");
            RunFramesUntil(() => Child("_buttonDeckShare") != null);
            Child("_buttonDeckShare").SendMessage("OnClick");
            RunFramesUntil(() => Shown("Mine"));
            UnityEngine.Object.FindObjectsOfType<UILabel>().First(l => l.text == "Mine" && l.gameObject.activeInHierarchy).transform.parent.gameObject.SendMessage("OnClick");
            RunFramesUntil(() => Button1("Guild_Chat_0012") != null);
            Button1("Guild_Chat_0012").SendMessage("OnClick");
            RunFramesUntil(() => Child("ChatLogContentDeck") != null);
        }

        [Fact]
        public void AStoppedGatheringsChat_ListsTheDeckSharedInItInTheDeckLog()
        {
            // Another member's deck no. 1 ("Theirs"), then this player's ("Mine"), are shared in the chat of the stopped gathering it is a member of.
            string me = SaveADeckOfItsOwn(), other = SaveADeckOfItsOwn(SignUp().ToString(), "Theirs");
            JoinAGatheringItsMasterStops(other);
            _server.Handle("gathering_chat/add_deck", "{\"deck_no\":1,\"deck_format\":1}", "", other);
            _server.Handle("gathering_chat/add_deck", "{\"deck_no\":1,\"deck_format\":1}", "", me);

            // The chat's deck log lists it in its dialog.
            OpenTheArenasConventionCard();
            RunFramesUntil(() => Child("_moveGatheringPageButton") != null);
            Child("_moveGatheringPageButton").SendMessage("OnClick");
            RunFramesUntil(() => Child("_btnDeckLogList") != null);
            Child("_btnDeckLogList").SendMessage("OnClick");
            RunFramesUntil(() => UnityEngine.Object.FindObjectsOfType<DialogBase>().Any(d => d.GetComponentsInChildren<UILabel>().Any(l => l.text == "Guild_Chat_0013")
                && d.GetComponentsInChildren<UILabel>().Any(l => l.text == "Mine" && l.gameObject.activeInHierarchy)
                && d.GetComponentsInChildren<UILabel>().Any(l => l.text == "Theirs" && l.gameObject.activeInHierarchy)));

            // Mine's frame opens its own deck's view, not the other deck no. 1.
            UnityEngine.Object.FindObjectsOfType<UILabel>().First(l => l.text == "Mine" && l.gameObject.activeInHierarchy && l.transform.parent.name == "_deckFrameOriginal").transform.parent.gameObject.SendMessage("OnClick");
            RunFramesUntil(() => Child("_deckViewPrefab(Clone)") != null);
            Assert.Equal("Mine", Child("_deckViewPrefab(Clone)").transform.Find("_deckNameLabel").GetComponent<UILabel>().text);
        }

        [Fact]
        public void AChatsSharedDecksAndAStampAfterThem_LieOneUnderAnother()
        {
            // Two members of this player's gathering (its battles an hour off) share a deck each in its chat, then one sends a stamp; the page opens on them.
            string me = SaveADeckOfItsOwn(), other = SaveADeckOfItsOwn(SignUp().ToString(), "Theirs");
            string made = _server.Handle("gathering/create", "{\"join_member_limit\":4,\"is_master_joined\":1,\"gathering_type\":1,\"battle_type\":1,\"deck_format\":1,\"watch_type\":1,\"battle_hours\":1,\"battle_begin_timestamp\":"
                + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600) + "}", "", me);
            _server.Handle("gathering/join", "{\"gathering_id\":\"" + LitJson.JsonMapper.ToObject(made)["data"]["gathering"]["id"] + "\"}", "", other);
            _server.Handle("gathering_chat/add_deck", "{\"deck_no\":1,\"deck_format\":1}", "", other);
            _server.Handle("gathering_chat/add_deck", "{\"deck_no\":1,\"deck_format\":1}", "", me);
            _server.Handle("gathering_chat/post", "{\"type\":1,\"message\":\"2\"}", "", other);
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering);
            RunFramesUntil(() => Child("ChatLogContentStamp") != null);

            // The two decks (172 high) and the stamp, last in the log, each under the one before it by that one's height and the log's gap.
            ChatLogPlate[] plates = Child("_logRoot").GetComponentsInChildren<ChatLogPlate>().TakeLast(3).ToArray();
            Assert.Equal(new[] { ChatMessageInfo.eMessageType.DECK, ChatMessageInfo.eMessageType.DECK, ChatMessageInfo.eMessageType.STAMP }, plates.Select(p => p.MessageInfo.MessageType));
            for (int i = 1; i < plates.Length; i++)
                Assert.InRange(plates[i - 1].transform.position.y - plates[i].transform.position.y, plates[i - 1].Height, plates[i - 1].Height + 8);
        }

        [Fact]
        public void AUserInNoGathering_TheArenaPageOffersMakeAndJoinButNoPage()
        {
            OpenTheArenasConventionCard();
            RunFramesUntil(() => Child("_gatheringEntryButton") != null);
            Assert.NotNull(Child("_gatheringCreateButton"));
            Assert.Null(Child("_moveGatheringPageButton"));

            // The create dialog's start time: its day drum reads five days running, each its date.
            Child("_gatheringCreateButton").SendMessage("OnClick");
            RunFramesUntil(() => Child("_battleStartTimeChangeButton") != null);
            PlayerLoopRunner.RunFrames(100);
            Child("_battleStartTimeChangeButton").SendMessage("OnClick");
            RunFramesUntil(() => Child("_daySelectDrum") != null && Child("_daySelectDrum").transform.Find("_itemRoot/Item4") != null);
            string[] days = Enumerable.Range(0, 5).Select(i => Child("_daySelectDrum").transform.Find("_itemRoot/Item" + i).GetComponent<UILabel>().text).ToArray();
            System.Globalization.CultureInfo english = System.Globalization.CultureInfo.GetCultureInfo("en-US");
            DateTime first = DateTime.ParseExact(days[0], "yyyy/MM/dd (ddd)", english);
            Assert.InRange(first, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(2));
            Assert.Equal(Enumerable.Range(0, 5).Select(i => first.AddDays(i).ToString("yyyy/MM/dd (ddd)", english)), days);
        }

        //! Starts the program as a new user does, to home, and clicks the arena page's convention card.
        private static void OpenTheArenasConventionCard()
        {
            new GameObject("CommonBackGround").AddComponent<CommonBackGround>();
            RunFramesUntil(() => GameObject.Find("BtnTouchStart") != null);
            GameObject.Find("BtnTouchStart").SendMessage("OnClick");
            // The first start's dialogs (language, account link, name), as the player's start script answers them.
            Func<bool> home = () => MyPageMenu.Instance != null && MyPageMenu.Instance.IsSetupComplete;
            for (int step = 0; step < 10 && !home(); step++)
            {
                RunFramesUntil(() => home() || UIManager.GetInstance().NowOpenDialog != null);
                DialogBase dialog = UIManager.GetInstance().NowOpenDialog;
                if (dialog == null) break;
                string title = dialog.transform.Find("_titleLabel").GetComponent<UILabel>().text;
                if (title == "Title_0001") dialog.InputAreaObjs.GetComponent<UIInput>().value = "Taro";
                dialog.transform.Find(title == "Account_0082" ? "button2" : "button1").gameObject.SendMessage("OnClick");
                RunFramesUntil(() => dialog == null || !dialog.IsOpen());
            }
            UIManager.GetInstance()._Footer._underButtons[MyPageMenu.ARENA_INDEX].SendMessage("OnClick");
            RunFramesUntil(() => Child("_conventionCardPanel") != null);
            PlayerLoopRunner.RunFrames(300);
            Child("_conventionCardPanel").SendMessage("OnClick");
        }
    }
}
