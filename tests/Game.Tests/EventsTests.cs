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
	/// Rewards and the profile and friend screens in the player loop: the program boots, logs in
	/// against the server stand-in, and each job runs through the screen the home opens.
	/// </summary>
	[Collection("PlayerPrefs")]
	public class EventsTests : IDisposable
	{
		/// <summary>
		/// Every user the server creates starts at TUTORIAL_DONE_STEP, so the logged-in viewer is
		/// past the tutorial.
		/// </summary>
		private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
		/// <summary>
		/// Kept so Dispose can put the variable back for the next test in the collection.
		/// </summary>
		private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);

		public EventsTests()
		{
			_server.Start(GameServer.Server.FreePort());
			Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
			// Tests sharing the "PlayerPrefs" collection run one after another but share static
			// loop and prefs state, so both are cleared first.
			PlayerLoopRunner.Reset();
			PlayerPrefs.DeleteAll();
			Resources.ResourcesRoot = GameServer.Server.ShippedPath("src/Resources");
			Certification.InitializeFileds();
			// Login below relies on the boot, so frames are pumped until BootSystem reports it is
			// finished.
			BootSystem boot = new GameObject("BootSystem").AddComponent<BootSystem>();
			Step(() => boot.IsBootFinished);
			NetworkManager manager = Toolbox.NetworkManager;
			manager.Certification();
			// The login coroutine runs on the manager, so the test waits on IsLoginDone rather
			// than on the call.
			manager.StartCoroutine(manager._certification.Login());
			Step(() => manager._certification.IsLoginDone);
			Send(new LoadTask());
		}

		/// <summary>
		/// Loop runners, the user name and the resources root are static and outlive this instance,
		/// so they are reset here.
		/// </summary>
		public void Dispose()
		{
			PlayerLoopRunner.Reset();
			PlayerStaticData.UserName = "";
			Resources.ResourcesRoot = null;
			Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
			_server.Stop();
		}

		private GameServer.Server.User Me
		{
			// Looked up on every use, so assertions read the server's current record for the
			// logged-in viewer.
			get { return _server.GetUser(Certification.ViewerId); }
		}

		private static void Step(Func<bool> done)
		{
			for (int step = 0; !done() && step < 10000; step++)
			{
				PlayerLoopRunner.Step();
				System.Threading.Thread.Sleep(1);
			}
			Assert.True(done(), "timed out");
		}

		private static void Send(NetworkTask task)
		{
			bool ended = false;
			// Only a LoadTask is parameterised here; callers set parameters on every other task
			// before sending it.
			if (task is LoadTask load)
			{
				load.SetParameter();
			}
			// The callback only marks the end, so Send waits for the answer whatever its result.
			Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, r => ended = true));
			Step(() => ended);
		}

		private static void Click(Component root, string name)
		{
			// Inactive children are searched too, but only one active in the hierarchy matches.
			// First throws if none does, which fails the test at the click rather than later.
			root.GetComponentsInChildren<Transform>(true).First(t => t.name == name && t.gameObject.activeInHierarchy).gameObject.SendMessage("OnClick");
		}

		// The present box as its top's answer opens it.
		private MailUI OpenThePresentBox()
		{
			UIManager ui = UIManager.GetInstance();
			// Same order as the home's button: the mail top request first, then a change to the
			// Mail scene once it answers, waiting for OnFinishChangeView.
			MailTopTask top = GameMgr.GetIns().GetMailTopTask();
			top.SetParameter(false);
			bool opened = false;
			Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(top, r =>
				ui.ChangeViewScene(UIManager.ViewScene.Mail, new UIManager.ChangeViewSceneParam { OnFinishChangeView = () => opened = true })));
			Step(() => opened);
			return (MailUI)ui.GetUiBaseOfCurrentScene();
		}

		[Fact]
		public void PresentsReceivedFromTheBox_ReachTheGoodsHeld_AndADegreeIsOfferedToTheProfile()
		{
			// The box then holds the server's own "Welcome" present plus this degree present.
			_server.GivePresent(Me, GameServer.Server.GOODS_DEGREE, 1, 1, "Novice");
			UIManager ui = UIManager.GetInstance();
			MailUI box = OpenThePresentBox();
			Assert.Equal(new[] { "Welcome", "Novice" }, box.Items.Select(i => i.MessageText).ToArray());

			Click(box.Items[0], "_receiveButton");
			Step(() => box.Items.Count == 1);
			// The Welcome present pays START_RUPY on top of the starting START_RUPY, so 2 ×
			// START_RUPY is expected both on screen and on the server.
			Assert.Equal(2 * GameServer.Server.START_RUPY, PlayerStaticData.UserRupyCount);
			Assert.Equal(2 * GameServer.Server.START_RUPY, Me.Goods[(GameServer.Server.GOODS_RUPY, 0)]);
			Assert.NotNull(ui.NowOpenDialog);

			Click(box.Items[0], "_receiveButton");
			Step(() => box.Items.Count == 0);
			Assert.True(Data.Master.DegreeMgr.Get(1).IsAcquired);
		}

		[Fact]
		public void PresentBoxOfEightPresents_ListsThemOneUnderAnother_AndADragBringsTheEighthToItsOwnReceiveButton()
		{
			// Seven presents, i rupies each for i = 2..8, so with Welcome the box holds eight
			// rows.
			for (int i = 2; i <= 8; i++)
			{
				_server.GivePresent(Me, GameServer.Server.GOODS_RUPY, 0, i, "Present " + i);
			}
			UIManager ui = UIManager.GetInstance();
			MailUI box = OpenThePresentBox();
			Func<int, float> y = i => ui.getCamera().WorldToScreenPoint(box.Items[i].transform.position).y;
			UIPanel view = box.GetComponentInChildren<UIScrollView>().panel;
			// worldCorners[0] is the panel's bottom-left and [2] its top-right, so a row counts as
			// shown when its centre lies between them vertically.
			Func<int, bool> shown = i => view.worldCorners[0].y < box.Items[i].transform.position.y && box.Items[i].transform.position.y < view.worldCorners[2].y;
			Assert.Equal(8, box.Items.Count);
			// Screen y falls with each row, so each row lies below the previous one.
			Assert.All(Enumerable.Range(1, 7), i => Assert.True(y(i) < y(i - 1)));
			Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 8).Where(shown));

			// A finger on a row, four times 300 pixels up: the eighth comes into the view, and a drag past the end leaves it there.
			for (int k = 1; k <= 4; k++)
			{
				// Four drags of 300 pixels scroll the list far enough for row 7 to enter the view.
				ShopScreenTests.DragUp(box.Items[k].gameObject, 300f);
			}
			Assert.True(shown(7));
			float last = y(7);
			// One more drag past the end must not move row 7, which the unchanged screen y checks.
			ShopScreenTests.DragUp(box.Items[6].gameObject, 300f);
			Assert.Equal(last, y(7));
			Assert.Equal("Present 8", box.Items[7].MessageText);
			Click(box.Items[7], "_receiveButton");
			Step(() => box.Items.Count == 7);
			// Only the eighth present was received: START_RUPY + 8.
			Assert.Equal(GameServer.Server.START_RUPY + 8, Me.Goods[(GameServer.Server.GOODS_RUPY, 0)]);
		}

		[Fact]
		public void LeaderVoteOpenedFromTheHomeBanner_SendsTheCardChosenInEachSlot_AndShowsThemAfter()
		{
			UIManager ui = UIManager.GetInstance();
			ui.ChangeViewScene(UIManager.ViewScene.MyPage);
			// Banner 6 gets its click handler only once the home's banner list is built, so the
			// test waits for it before clicking.
			Step(() => GameObject.Find("_bannerPrefab/_uiWrapContent/6")?.GetComponent<UIEventListener>()?.onClick != null);
			// The home answer's last banner, the leader vote's (leader_skin_vote).
			GameObject.Find("_bannerPrefab/_uiWrapContent/6").SendMessage("OnClick");
			Wizard.PopularityVote.Leader.BeforeView before = null;
			// Waits until the vote view exists and no dialog or loading screen covers it.
			Step(() => (before = ui.GetComponentInChildren<Wizard.PopularityVote.Leader.BeforeView>()) != null && ui.NowOpenDialog == null && !ui.isOpenLoading());
			// A candidate card names itself; a tap on it opens its detail, whose return button closes it.
			CardListTemplate candidate = before.GetComponentsInChildren<CardListTemplate>().First();
			Assert.Equal(CardMaster.GetInstance(CardMaster.CardMasterId.Default).GetCardParameterFromId(candidate.Id).CardName, candidate._nameLabel.text);
			CardDetailUI detail = before.GetComponentInParent<Wizard.PopularityVote.Leader.RootView>().GetComponentInChildren<CardDetailUI>(true);
			candidate._frameSprite.SendMessage("OnClick");
			Step(() => detail.GetIsDetailOn() && detail.IsEnableShowDetail && detail.CardData.CardId == candidate.Id);
			Click(detail, "ReturnButton");
			Step(() => !detail.gameObject.activeSelf);
			// Each class's slot of the drum roll, then the first card of its page.
			foreach (var slot in before.GetComponentsInChildren<Wizard.PopularityVote.Leader.VoteSlot>())
			{
				slot.SendMessage("OnClick");
				// The second tap on the now-focused slot shows its page's cards, which the next
				// assertion checks by their "Card_" root names.
				slot.SendMessage("OnClick"); // A tap on the focused slot leaves its page's cards.
				Assert.All(before.GetComponentsInChildren<Wizard.PopularityVote.Leader.SelectionItem>(), i => Assert.StartsWith("Card_", i.transform.Find("_cardRoot").GetChild(0).name));
				Click(before, "_selectButton");
			}
			Click(before, "_okButton");
			Step(() => ui.NowOpenDialog != null);
			ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
			Step(() => ui.NowOpenDialog != null && ui.NowOpenDialog.transform.Find("_completeDialogPrefab") != null);
			// The slot loop picked once per class, so the server holds CLASS_COUNT votes.
			Assert.Equal(GameServer.Server.CLASS_COUNT, Me.LeaderVotes.Count);
			ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
			Wizard.PopularityVote.Leader.AfterView after = null;
			Step(() => (after = ui.GetComponentInChildren<Wizard.PopularityVote.Leader.AfterView>()) != null && !ui.isOpenLoading());
			// The after-view lists the voted cards in the same order the server stored them.
			Assert.Equal(Me.LeaderVotes, after.GetComponentsInChildren<CardListTemplate>().Select(c => c.Id));
		}

		[Fact]
		public void NeutralVote_ASlotTappedWhileThePageTurnsShowsItsCardsPage_ItsDotLit()
		{
			UIManager ui = UIManager.GetInstance();
			ui.ChangeViewScene(UIManager.ViewScene.MyPage);
			Step(() => GameObject.Find("_bannerPrefab/_uiWrapContent/3")?.GetComponent<UIEventListener>()?.onClick != null);
			// The home answer's neutral vote banner (card_vote).
			GameObject.Find("_bannerPrefab/_uiWrapContent/3").SendMessage("OnClick");
			Wizard.PopularityVote.Neutral.BeforeView before = null;
			Step(() => (before = ui.GetComponentInChildren<Wizard.PopularityVote.Neutral.BeforeView>()) != null && ui.NowOpenDialog == null && !ui.isOpenLoading());
			PaginationDots dots = before.GetComponentInChildren<Wizard.PopularityVote.Neutral.SelectionView>().GetComponentInChildren<PaginationDots>();
			// Single fails if no dot or more than one dot is lit.
			Func<string> lit = () => dots.GetComponentsInChildren<UISprite>().Single(d => d.spriteName == "page_dot_on").name;
			// A card of the first page fills the first slot; the next page's button lights its dot as the page turns.
			before.GetComponentsInChildren<Wizard.PopularityVote.Neutral.SelectionItem>().First(i => i.LinkedCardInfo != null)
				.transform.Find("_cardThumbnail/_thumbnailButton").gameObject.SendMessage("OnClick");
			Assert.Equal("Dot1", lit());
			Click(before, "_nextPageButton");
			Assert.Equal("Dot2", lit());
			// The slot tapped while the page still turns goes back to its card's page, and so does the dot.
			before.GetComponentsInChildren<Wizard.PopularityVote.Neutral.VoteSlot>().First().transform.Find("_slotButton").gameObject.SendMessage("OnClick");
			Step(() => true);
			Assert.Equal("Dot1", lit());
		}

		// The missions as the home's mission button opens them: asked for, then the screen opens on them.
		private MissionUI OpenTheMissions()
		{
			UIManager ui = UIManager.GetInstance();
			MissionInfoTask missions = GameMgr.GetIns().GetMissionInfoTask();
			missions.SetParameter();
			bool opened = false;
			Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(missions, r =>
				ui.ChangeViewScene(UIManager.ViewScene.Mission, new UIManager.ChangeViewSceneParam { OnFinishChangeView = () => opened = true })));
			Step(() => opened);
			return (MissionUI)ui.GetUiBaseOfCurrentScene();
		}

		[Fact]
		public void MissionScreen_LaysItsRowsOneUnderAnotherWithinItsView()
		{
			MissionUI missions = OpenTheMissions();
			// Rows must share the first row's screen x and fall in y, forming one column.
			Func<int, Vector3> at = i => UIManager.GetInstance().getCamera().WorldToScreenPoint(missions.Items[i].transform.position);
			UIPanel view = missions.GetComponentInChildren<UIScrollView>().panel;
			Assert.Equal(GameServer.Server.MISSIONS.Length, missions.Items.Count);
			Assert.All(Enumerable.Range(1, missions.Items.Count - 1), i => Assert.True(at(i).y < at(i - 1).y && at(i).x == at(0).x));
			Assert.All(missions.Items, m => Assert.True(view.worldCorners[0].y < m.transform.position.y && m.transform.position.y < view.worldCorners[2].y));
			// A row with no progress to show hides its gauge with its root (SetActiveGaugeUI(false)).
			Assert.All(missions.Items, m => Assert.False(m.GetComponentInChildren<UIGauge>(true).gameObject.activeInHierarchy));
		}

		[Fact]
		public void AchievedMissionReceivedFromItsPlate_ItsRewardWaitsInThePresentBox()
		{
			UIManager ui = UIManager.GetInstance();
			// The server's first mission is achieved, so its row offers a receive button.
			AchievementWindowBase achieved = OpenTheMissions().Items[0];
			Click(achieved, "_receiveButton");
			Step(() => achieved.Type == AchievementWindowBase.AchievementType.Received);

			MailTopTask top = GameMgr.GetIns().GetMailTopTask();
			top.SetParameter(false);
			bool opened = false;
			Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(top, r =>
				ui.ChangeViewScene(UIManager.ViewScene.Mail, new UIManager.ChangeViewSceneParam { OnFinishChangeView = () => opened = true })));
			Step(() => opened);
			// The reward arrives as a present named after the mission, not directly as goods.
			Assert.Contains(((MailUI)ui.GetUiBaseOfCurrentScene()).Items, i => i.MessageText == "Mission: " + GameServer.Server.MISSIONS[0]);
		}

		[Fact]
		public void ChosenDegree_IsSavedAndComesBackWithTheNextLoad()
		{
			DegreeUpdateTask task = new DegreeUpdateTask();
			task.SetParameter(1);
			Send(task);
			// The local value is cleared so only the reload from the server can bring it back.
			PlayerStaticData.UserDegreeID = 0;
			Send(new LoadTask());
			Assert.Equal(1, PlayerStaticData.UserDegreeID);

			// A country of the shipped master, likewise.
			CountryCodeSetTask country = new CountryCodeSetTask();
			country.SetParameter(Data.Master.CountryList[1]._countryId);
			Send(country);
			// Cleared for the same reason as the degree above.
			PlayerStaticData.UserCountryCode = "";
			Send(new LoadTask());
			Assert.Equal(Data.Master.CountryList[1]._countryId, PlayerStaticData.UserCountryCode);
		}

		[Fact]
		public void SkipGachaEffectSet_KeepsTheCachedPreferences()
		{
			ConfigUpdateFoilPreferredTask foil = new ConfigUpdateFoilPreferredTask();
			foil.SetParameter(true);
			Send(foil);
			Send(new LoadTask());
			Assert.True(Data.Load.data._userConfig.IsFoilPreferred);
			ConfigUpdateTask task = new ConfigUpdateTask();
			task.SetParameter(1);
			Send(task);
			// Checks that a ConfigUpdateTask leaves the foil preference in the cached load data as
			// it was.
			Assert.True(Data.Load.data._userConfig.IsFoilPreferred);
		}

		[Fact]
		public void PastMasterRanking_OpenedAgain_ListsEachPastSeasonOnce()
		{
			// A season template whose N becomes the period number; three periods (3, 2, 1) are
			// built below.
			string season = "{\"period_num\":N,\"begin_time\":\"2020-01-01 00:00:00\",\"end_time\":\"2020-02-01 00:00:00\"}";
			var saved = Data.RankingMasterMyHistories[Format.Rotation];
			Data.RankingMasterMyHistories[Format.Rotation] = new Wizard.Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories(
				LitJson.JsonMapper.ToObject("{\"periods\":{\"normal\":[" + season.Replace("N", "3") + "," + season.Replace("N", "2") + "," + season.Replace("N", "1") + "]}}"), Format.Rotation);
			var past = new GameObject("MasterMenu").AddComponent<Wizard.UI.Profile.PastMasterRanking>();
			// FlexibleGrid is added by hand on the scroll view before the first Open.
			past.transform.Find("_scrollView").gameObject.AddComponent<FlexibleGrid>();
			past.Open(Format.Rotation);
			// The first Open leaves a dialog; it is closed and one frame stepped before opening
			// again.
			UIManager.GetInstance().NowOpenDialog.Close();
			PlayerLoopRunner.Step();
			past.Open(Format.Rotation);
			// Restored before the assertion, so a failing assertion still leaves the shared
			// histories as they were.
			Data.RankingMasterMyHistories[Format.Rotation] = saved;
			// Two rows from three periods after two opens: rows added again on the second Open
			// would make four.
			Assert.Equal(2, past.GetComponentsInChildren<Wizard.UI.Profile.PastMasterRankingItem>().Length);
		}

		// The result code of a request the server refuses (the program shows its error dialog).
		private static int Refused(NetworkTask task)
		{
			int code = 0;
			// The fourth argument receives the result code, so the code stays 0 until the server
			// answers with an error.
			Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(task, null, null, c => code = c));
			Step(() => code != 0);
			Assert.NotNull(UIManager.GetInstance().NowOpenDialog);
			return code;
		}

		[Fact]
		public void SerialCodeHeld_GivesItsPresentOnce_AndAUsedOrUnknownCodeIsRefused()
		{
			MyPageCodeInputTask task = new MyPageCodeInputTask();
			task.SetParameter("RUPY1000GIFT0001");
			// The first use of the code succeeds and adds one present; both a reused and an
			// unknown code must then fail with RESULT_BAD_REQUEST.
			Send(task);
			Assert.True(task.IsComplete);
			Assert.Single(Me.Presents, p => p.Message == "Serial code present");
			foreach (string code in new[] { "RUPY1000GIFT0001", "NOSUCHCODE000000" })
			{
				task = new MyPageCodeInputTask();
				task.SetParameter(code);
				Assert.Equal(GameServer.Server.RESULT_BAD_REQUEST, Refused(task));
			}
			Assert.Single(Me.Presents, p => p.Message == "Serial code present");
		}

		[Fact]
		public void ProfileNameEmpty_IsRefused_AndTheNameStays()
		{
			Me.Name = "Taro";
			NameUpdateTask task = new NameUpdateTask();
			task.SetParameter("");
			// An empty name fails with RESULT_BAD_REQUEST, and the server record keeps "Taro".
			Assert.Equal(GameServer.Server.RESULT_BAD_REQUEST, Refused(task));
			Assert.Equal("Taro", Me.Name);
		}

		[Fact]
		public void Ranking_ListsTheUsersByTheirWinsInTheCurrentSeason()
		{
			// tool/signup creates a second user, whose viewer id is read from the answer's
			// data_headers.
			string other = _server.Handle("tool/signup", "{}", "other-udid", "0");
			GameServer.Server.User rival = _server.GetUser(int.Parse(LitJson.JsonMapper.ToObject(other)["data_headers"]["viewer_id"].ToString()));
			rival.Name = "Rival";
			Me.Name = "Taro";
			// Their online battles as the server recorded them at their finish: Rival won two, Taro one of two.
			string now = DateTime.UtcNow.Add(GameServer.Server.SERVER_UTC_OFFSET).ToString(GameServer.Server.TIME_FORMAT);
			// Taro wins one of two and Rival two of two, giving rows "1 Rival 2" and "2 Taro 1".
			foreach (var (user, win) in new[] { (Me, "1"), (Me, "0"), (rival, "1"), (rival, "1") })
			{
				user.Battles.Add(new System.Text.Json.Nodes.JsonObject { ["class_id"] = 1, ["deck_format"] = 1, ["is_win"] = win, ["battle_start_time"] = now });
			}
			UIManager ui = UIManager.GetInstance();
			ui.ChangeViewScene(UIManager.ViewScene.Ranking);
			Wizard.UI.Ranking.RankingItem[] rows = null;
			// Rows with an empty name are ignored, so the wait ends once both named rows have
			// filled.
			Step(() => (rows = ui.GetComponentsInChildren<Wizard.UI.Ranking.RankingItem>().Where(r => r._label_playerName.text != "").ToArray()).Length == 2);
			Assert.Equal(new[] { "1 Rival 2", "2 Taro 1" }, rows.Select(r => r._label_order.text + " " + r._label_playerName.text + " " + r._label_winNum.text).ToArray());
			Assert.Null(GameObject.Find("_partsRankingItem")); // the row it copies stays out of view
		}

		[Fact]
		public void FriendRequestReceived_IsAcceptedFromItsRowOnTheFriendScreen()
		{
			string other = _server.Handle("tool/signup", "{}", "other-udid", "0");
			int otherId = int.Parse(LitJson.JsonMapper.ToObject(other)["data_headers"]["viewer_id"].ToString());
			_server.GetUser(otherId).Name = "Rival";
			// The other user sends the request, so it shows as received on this viewer's screen.
			_server.Handle("friend/send_apply", "{\"friend_id\":" + Certification.ViewerId + "}", "other-udid", otherId.ToString());
			UIManager ui = UIManager.GetInstance();
			ui.ChangeViewScene(UIManager.ViewScene.Friend);
			Step(() => ui.IsCurrentScene(UIManager.ViewScene.Friend));
			// Sixty more frames let the friend screen finish building before its buttons are
			// clicked.
			PlayerLoopRunner.RunFrames(60);
			var screen = (Wizard.UIFriend.Friend)ui.GetUiBaseOfCurrentScene();

			// ButtonObject2 switches to APPLY_RECEIVED, as the assertion below confirms.
			Click(screen, "ButtonObject2");
			Wizard.UIFriend.FriendData row = null;
			Step(() => (row = screen.GetComponentsInChildren<Wizard.UIFriend.FriendData>().FirstOrDefault()) != null);
			Assert.Equal(Wizard.UIFriend.Friend.CATEGORY.APPLY_RECEIVED, screen.ChoiceCategory);
			Assert.Contains(row.GetComponentsInChildren<UILabel>(), l => l.name == "RightButtonLabel" && l.text == "OtherFriend_0037");
			Click(row, "RightButton");
			Step(() => ui.NowOpenDialog != null);
			// button1 confirms the accept, and the wait ends once the server lists the other user
			// as a friend.
			ui.NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
			Step(() => Me.Friends.Contains(otherId));
		}
	}
}
