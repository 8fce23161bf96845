using System;
using System.IO;
using System.Linq;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData.Arena;
using Competition = Wizard.Scripts.Network.Task.Arena.Competition;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A two-pick competition (the server stand-in holding one, on loopback) through the program's
	/// tasks: its entry, join and the drafts of its two decks.
	/// </summary>
	[Collection("PlayerPrefs")]
	public class TwoPickCompetitionTests : IDisposable
	{
		/// <summary>
		/// The server skips the tutorial for the new user and holds a competition whose rule is
		/// two-pick, so login lands straight in a state where the competition can be entered.
		/// </summary>
		private readonly GameServer.Server _server = new GameServer.Server
		{
			NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP, HeldArenaEvent = GameServer.Server.ARENA_COMPETITION, CompetitionTwoPick = true,
		};
		/// <summary>
		/// Saved so Dispose can restore the variable that the constructor points at this test's
		/// server.
		/// </summary>
		private readonly string _oldUrl = Environment.GetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL);
		private readonly Cute.NetworkManager _manager;

		public TwoPickCompetitionTests()
		{
			_server.Start(GameServer.Server.FreePort());
			Environment.SetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
			// The frame loop and saved preferences are cleared before booting, so nothing from an
			// earlier test in the same collection leaks in.
			UnityEngine.PlayerLoopRunner.Reset();
			UnityEngine.PlayerPrefs.DeleteAll();
			// Walks up from the test binaries' folder and stops at the first ancestor that holds
			// src/Resources.
			string dir = AppContext.BaseDirectory;
			while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources")))
			{
				dir = Path.GetDirectoryName(dir);
			}
			UnityEngine.Resources.ResourcesRoot = Path.Combine(dir, "src", "Resources");
			Cute.Certification.InitializeFileds();
			var boot = new UnityEngine.GameObject("BootSystem").AddComponent<Cute.BootSystem>();
			// The network manager is read from the toolbox only after boot has finished.
			RunFramesUntil(() => boot.IsBootFinished);
			_manager = Cute.Toolbox.NetworkManager;
			// Certification comes first and the login coroutine second; the tests' tasks are sent
			// only once login is done.
			_manager.Certification();
			var certification = _manager._certification;
			_manager.StartCoroutine(certification.Login());
			RunFramesUntil(() => certification.IsLoginDone);
		}

		public void Dispose()
		{
			UnityEngine.PlayerLoopRunner.Reset();
			UnityEngine.Resources.ResourcesRoot = null;
			// The tasks write into the shared static competition data, so each test gets a fresh
			// instance.
			Data.ArenaData.CompetitionData = new ArenaCompetition();
			Environment.SetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
			_server.Stop();
		}

		private static void RunFramesUntil(Func<bool> done)
		{
			// At most 10000 frames with a 1 ms sleep each, so a test waits at least about ten
			// seconds before the timeout assert fails.
			for (int step = 0; !done() && step < 10000; step++)
			{
				UnityEngine.PlayerLoopRunner.Step();
				System.Threading.Thread.Sleep(1);
			}
			Assert.True(done(), "timed out");
		}

		/// <summary>
		/// The code starts at 0; success sets 1, failure sets -1, and the third callback sets
		/// whatever code it is given. A third callback passing 0 would leave the wait running until
		/// it times out.
		/// </summary>
		private int Send(Cute.NetworkTask task)
		{
			int code = 0;
			_manager.StartCoroutine(_manager.Connect(task, r => code = 1, r => code = -1, c => code = c, false, false, false, true));
			RunFramesUntil(() => code != 0);
			return code;
		}

		private CompetitionLobbyData Top()
		{
			var top = new CompetitionLobbyInfoTask();
			Assert.Equal(1, Send(top));
			return top.Data;
		}

		//! Drafts a deck: the class offered at index, then the left pair fifteen times.
		private void Draft(int index)
		{
			// The index picks classId1 to classId4, so it must be 0 to 3.
			var classInfo = Top().TwopickData.ClassInfo;
			var choose = new Competition.ClassChooseTask();
			choose.SetParameter(new[] { classInfo.classId1, classInfo.classId2, classInfo.classId3, classInfo.classId4 }[index]);
			Assert.Equal(1, Send(choose));
			var offers = choose._data.CandidateCardInfo;
			// Each pick takes the first offered candidate and adds two cards to the deck: after
			// pick i=0 there are 2 cards, and after i=14 there are 30. The next offers come from
			// that pick's own response.
			for (int i = 0; i < 15; i++)
			{
				var card = new Competition.CardChooseTask();
				card.SetParameter(offers.candidateCards[0].id);
				Assert.Equal(1, Send(card));
				Assert.Equal((i + 1) * 2, card.DeckInfo.cardIds.Length);
				offers = card.CandidateCardInfo;
			}
		}

		/// <summary>
		/// The draft's back, once a class is decided, opens the arena page's competition panel (the
		/// draft's top bar gone with its screen), not the home page.
		/// </summary>
		[Fact]
		public void TwoPickCompetition_DraftsBackOpensTheArenasCompetitionPanel()
		{
			var entry = new CompetitionEntryTask();
			entry.SetParameter(ArenaData.eARENA_PAY.Rupy);
			Assert.Equal(1, Send(entry));
			Assert.Equal(1, Send(new CompetitionJoinTask()));
			var load = new LoadTask();
			load.SetParameter();
			Assert.Equal(1, Send(load));
			// The lobby data is loaded before the draft scene is opened directly.
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Competition2Pick);
			RunFramesUntil(() => UnityEngine.GameObject.Find("ClassObjs3") != null && !UIManager.GetInstance().LoadingViewManager.IsOpenAny());
			ColosseumTests.Click("ClassObjs3");
			ColosseumTests.Click("DecideButton");
			// The left pick button shows that the card draft has started, so the class is decided.
			RunFramesUntil(() => UnityEngine.GameObject.Find("_leftButton") != null && !UIManager.GetInstance().LoadingViewManager.IsOpenAny());

			ColosseumTests.Click("Competition2Pick/TopBar/BackButton");
			RunFramesUntil(() => UnityEngine.GameObject.Find("_competitionEntryRoot/ButtonResume") != null);
			Assert.Equal(MyPageMenu.ARENA_INDEX, MyPageMenu.Instance.currentIndex);
			Assert.Null(UIManager.GetInstance().GetView(UIManager.ViewScene.Competition2Pick));
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<TopBar>(), b => b.GetComponentInParent<Competition2Pick>() != null);
		}

		[Fact]
		public void TwoPickCompetition_EntryJoinAndTwoDraftsGiveTheLobbyItsTwoDecks()
		{
			var entry = new CompetitionEntryTask();
			entry.SetParameter(ArenaData.eARENA_PAY.Rupy);
			Assert.Equal(1, Send(entry));
			Assert.Equal(1, Send(new CompetitionJoinTask()));

			CompetitionLobbyData lobby = Top();
			Assert.Equal(ArenaColosseum.eRule.TwoPick, lobby.CompetitionInfo.Rule);
			Assert.Equal(Format.TwoPick, Data.ArenaData.CompetitionData.DeckFormat);
			Assert.Equal(TwoPickInfo.PREPARE_STATE.CLASS_SELECT, lobby.TwopickData.GetPrepareState());

			// After the first deck is drafted the lobby offers classes again, and the completed
			// flag stays 0.
			Draft(1);
			lobby = Top();
			// The first deck done, the second draft's classes are offered.
			Assert.Equal(TwoPickInfo.PREPARE_STATE.CLASS_SELECT, lobby.TwopickData.GetPrepareState());
			Assert.Equal(30, lobby.FirstDeck.GetCardIdList().Count);
			Assert.Equal(0, Data.ArenaData.CompetitionData.IsCompletedTwoPickDeck);

			Draft(0);
			lobby = Top();
			Assert.Equal(TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED, lobby.TwopickData.GetPrepareState());
			Assert.True(lobby.IsSelectDecks);
			// Sorting makes the check independent of the dictionary's key order.
			Assert.Equal(new[] { 1, 2 }, lobby.DeckDataDic.Keys.OrderBy(k => k));
			Assert.Equal(1, Data.ArenaData.CompetitionData.IsCompletedTwoPickDeck);
			Assert.Equal(ArenaCompetition.EntryStatusType.InBattle, Data.ArenaData.CompetitionData.EntryStatus);
		}
	}
}
