using System;
using System.IO;
using System.Linq;
using Wizard;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The colosseum and the competition as the player reaches them from the Arena page: entry,
	/// deck choice, their own screen and its battle button to the matching (the server stand-in
	/// holding the event, on loopback).
	/// </summary>
	[Collection("PlayerPrefs")]
	public class ColosseumTests : IDisposable
	{
		private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
		private readonly string _oldUrl = Environment.GetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL);
		private readonly string _oldRoot = UnityEngine.Application.DataRoot;

		public ColosseumTests()
		{
			_server.Start(GameServer.Server.FreePort());
			Environment.SetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
			UnityEngine.Application.DataRoot = Path.Combine(Path.GetTempPath(), "colosseum-" + Guid.NewGuid().ToString("N"));
			UnityEngine.PlayerPrefs.Reload();
			string dir = AppContext.BaseDirectory;
			while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources")))
			{
				dir = Path.GetDirectoryName(dir);
			}
			UnityEngine.Resources.ResourcesRoot = Path.Combine(dir, "src", "Resources");
			UnityEngine.PlayerLoopRunner.Reset();
		}

		public void Dispose()
		{
			UnityEngine.PlayerLoopRunner.Reset();
			GameMgr.Destroy();
			PlayerStaticData.UserName = "";
			Data.ArenaData.ColosseumData = new ArenaColosseum();
			Data.ArenaData.CompetitionData = new ArenaCompetition();
			Environment.SetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
			UnityEngine.Application.DataRoot = _oldRoot;
			UnityEngine.PlayerPrefs.Reload();
			UnityEngine.Resources.ResourcesRoot = null;
			_server.Stop();
		}

		private static void Step(Func<bool> done)
		{
			for (int step = 0; !done() && step < 30000; step++)
			{
				UnityEngine.PlayerLoopRunner.Step();
				System.Threading.Thread.Sleep(1);
			}
			Assert.True(done(), "timed out in " + UIManager.GetInstance()?.GetCurrentScene());
		}

		internal static void Click(string path)
		{
			Step(() => UnityEngine.GameObject.Find(path) != null);
			UnityEngine.GameObject.Find(path).SendMessage("OnClick");
			UnityEngine.PlayerLoopRunner.RunFrames(100);
		}

		/// <summary>
		/// Boots to home, opens the Arena page and the event's card panel; its first tips closed.
		/// </summary>
		private void OpenArenaEvent(string eventName, string panel)
		{
			_server.HeldArenaEvent = eventName;
			new UnityEngine.GameObject("CommonBackGround").AddComponent<CommonBackGround>();
			new UnityEngine.GameObject("BootSystem").AddComponent<Cute.BootSystem>();
			Step(() => UnityEngine.GameObject.Find("BtnTouchStart") != null);
			Step(() =>
			{
				UnityEngine.GameObject.Find("BtnTouchStart").SendMessage("OnClick");
				UnityEngine.PlayerLoopRunner.Step();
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
			Step(() => MyPageMenu.Instance != null && MyPageMenu.Instance.IsSetupComplete);
			UIManager.GetInstance()._Footer._underButtons[MyPageMenu.ARENA_INDEX].SendMessage("OnClick");
			UnityEngine.PlayerLoopRunner.RunFrames(300);
			Click(panel);
			UnityEngine.PlayerLoopRunner.RunFrames(300);
			UnityEngine.GameObject tips = UnityEngine.GameObject.Find("_firstTipsPrefab(Clone)/_closeButton");
			if (tips != null)
			{
				tips.SendMessage("OnClick");
				UnityEngine.PlayerLoopRunner.RunFrames(100);
			}
		}

		/// <summary>
		/// Picks the third deck of the deck choice (a complete shipped deck) and decides it.
		/// </summary>
		private static void ChooseDeck()
		{
			Step(() => UnityEngine.GameObject.Find("_deckTableGrids1") != null && UnityEngine.GameObject.Find("_deckTableGrids1").transform.childCount > 2);
			UnityEngine.GameObject.Find("_deckTableGrids1").transform.GetChild(2).gameObject.SendMessage("OnClick");
			UnityEngine.PlayerLoopRunner.RunFrames(300);
			Click("button1");
		}

		/// <summary>
		/// The colosseum: its entry (rupies) and a deck registered with the server open ColosseumUI,
		/// whose battle button goes to the matching as a colosseum battle.
		/// </summary>
		[Fact]
		public void Colosseum_EntryAndDeckOpenItsScreenAndItsBattleGoesToMatching()
		{
			OpenArenaEvent(GameServer.Server.ARENA_COLOSSEUM, "_colosseumCardPanel");
			Click("_colosseumEntryRoot/ButtonEntry");
			Click("_rupyButton");
			Click("button1");
			ChooseDeck();

			// The screen's loading holds the player off until the colosseum's state (arena_colosseum/top) is in.
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Colosseum) && UnityEngine.GameObject.Find("BattleBtnObj/buttons0") != null && !UIManager.GetInstance().LoadingViewManager.IsOpenAny());
			Assert.True(Data.ArenaData.ColosseumData.isJoin);
			Assert.True(Data.ArenaData.ColosseumData.IsDeckEntry);
			Assert.Equal("starter_forest", Data.ArenaData.ColosseumData.DeckList[0].GetDeckName());
			// Its detail shows each stage's start and end, the server's rounds' times (round 1's end the second stage's start).
			Click("Colosseum/_colosseumDetailButton");
			var details = Data.ArenaData.ColosseumData.DetailData;
			Assert.Equal(GameServer.Server.COLOSSEUM_ROUNDS, details.Count);
			Assert.NotEqual("", details[3].RoundTimeEndText);
			Assert.Equal(details[0].RoundTimeEndText, details[1].RoundTimeStartText);
			Assert.Equal(details[1].RoundTimeStartText, UnityEngine.GameObject.Find("_round2TitleLabels1").GetComponent<UILabel>().text);
			Assert.Equal(details[3].RoundTimeEndText, UnityEngine.GameObject.Find("_round3TitleLabels2").GetComponent<UILabel>().text);
			// and each group's name in its row (a later stage's group B before its group A) and its count of battles.
			Assert.Equal("2B", UnityEngine.GameObject.Find("_round2GroupBLabels0").GetComponent<UILabel>().text);
			Assert.Equal("3A", UnityEngine.GameObject.Find("_round3GroupALabels0").GetComponent<UILabel>().text);
			Assert.All(details, d => Assert.Equal(GameServer.ModesApis.MAX_BATTLE_COUNT, d.MaxBattleNum));
			Assert.Equal("Battles: " + GameServer.ModesApis.MAX_BATTLE_COUNT, UnityEngine.GameObject.Find("_round2GroupBLabels1").GetComponent<UILabel>().text);
			// Both its buttons keep it open (the announcement, the tips): its close button leaves it.
			DialogBase detail = UIManager.GetInstance().NowOpenDialog;
			Assert.NotNull(UnityEngine.GameObject.Find("DialogPrefab(Clone)/_closeButton"));
			UnityEngine.GameObject.Find("DialogPrefab(Clone)/_closeButton").SendMessage("OnClick");
			Step(() => UIManager.GetInstance().NowOpenDialog == null);
			Assert.True(detail == null || !detail.IsOpen());
			// A second visit (back to the arena, then ButtonResume) makes the screen anew: its battle button holds one effect.
			Click("Colosseum/TopBar/BackButton");
			Click("_colosseumRoot/_colosseumEntryRoot/ButtonResume");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Colosseum) && UnityEngine.GameObject.Find("BattleBtnObj/cmn_ui_btn_1") != null && !UIManager.GetInstance().LoadingViewManager.IsOpenAny());
			Assert.Equal(1, UnityEngine.GameObject.Find("BattleBtnObj").transform.Cast<UnityEngine.Transform>().Count(t => t.name == "cmn_ui_btn_1"));
			Click("BattleBtnObj/buttons0");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.RankMatch));
			Assert.Equal(DataMgr.BattleType.ColosseumNormal, GameMgr.GetIns().GetDataMgr().m_BattleType);
		}

		/// <summary>The competition's card panel, its entry paid with rupies and confirmed.</summary>
		private void EnterCompetitionWithRupies()
		{
			OpenArenaEvent(GameServer.Server.ARENA_COMPETITION, "_competitonCardPanel");
			Click("_competitionEntryRoot/ButtonEntry");
			Click("_entryRupyButton");
			Click("button1");
			Click("button1");
			Click("button1");
		}

		/// <summary>
		/// The competition: its entry, the join and a registered deck open the lobby; the lobby's
		/// battle (a normal competition battle) goes to the competition's matching.
		/// </summary>
		[Fact]
		public void Competition_EntryAndDeckOpenTheLobbyAndItsBattleGoesToMatching()
		{
			EnterCompetitionWithRupies();
			ChooseDeck();

			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.CompetitionLobby) && UnityEngine.GameObject.Find("_battleButton") != null);
			Assert.Equal(ArenaCompetition.EntryStatusType.InBattle, Data.ArenaData.CompetitionData.EntryStatus);
			Click("_battleButton");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.RankMatch) && UnityEngine.GameObject.Find("_titleWithRankIcon") != null);
			Assert.Equal(DataMgr.BattleType.CompetitionNormal, GameMgr.GetIns().GetDataMgr().m_BattleType);
			Assert.Equal("Competition_0006", UnityEngine.GameObject.Find("_titleWithRankIcon").GetComponent<UILabel>().text);
		}

		/// <summary>
		/// A competition held for a fee: its entry dialog tells of the fee; entry paid and a deck
		/// registered, the lobby shows its win and loss orbs and none of a free trial's locked parts
		/// (the lock and its text, the grey panel) nor the two-pick competition's deck list.
		/// </summary>
		[Fact]
		public void Competition_LobbyAfterAPaidEntryShowsNoneOfTheFreeTrialsLockedParts()
		{
			OpenArenaEvent(GameServer.Server.ARENA_COMPETITION, "_competitonCardPanel");
			// Before an entry the page shows the entry period, the server's.
			Assert.NotEqual("", Data.ArenaData.CompetitionData.EntryTimeText);
			Assert.Equal(Data.ArenaData.CompetitionData.EntryTimeText, UnityEngine.GameObject.Find("_periodTimeLabel").GetComponent<UILabel>().text);
			Click("_competitionEntryRoot/ButtonEntry");
			Assert.Equal("Competition_0077", UnityEngine.GameObject.Find("CompetitionEntryDialog(Clone)/_mainText").GetComponent<UILabel>().text);
			Assert.Equal(GameServer.Server.ARENA_ENTRY_RUPY.ToString(), UnityEngine.GameObject.Find("_entryRupyButton/_rupyButtonUseNum").GetComponent<UILabel>().text);
			// The pay buttons, with their texts, lie in the grid that lays the ones shown side by side.
			var rupy = UnityEngine.GameObject.Find("_entryButtonGrid/_entryRupyButton");
			var crystal = UnityEngine.GameObject.Find("_entryButtonGrid/_entryCrystalButton");
			Assert.NotNull(rupy);
			Assert.NotNull(crystal);
			Assert.NotNull(UnityEngine.GameObject.Find("_entryCrystalButton/_crystalButtonUseNum"));
			Assert.NotEqual(rupy.transform.localPosition, crystal.transform.localPosition);
			Click("_entryRupyButton");
			Click("button1");
			Click("button1");
			Click("button1");
			ChooseDeck();

			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.CompetitionLobby) && UnityEngine.GameObject.Find("_battleButton") != null && !UIManager.GetInstance().LoadingViewManager.IsOpenAny());
			Assert.Null(UnityEngine.GameObject.Find("_battleLocked"));
			Assert.Null(UnityEngine.GameObject.Find("_lockedLabel"));
			Assert.Null(UnityEngine.GameObject.Find("_deckSelectText"));
			Assert.Null(UnityEngine.GameObject.Find("_freeBattleGreyPanel").GetComponent<UITexture>().mainTexture);
			Assert.NotNull(UnityEngine.GameObject.Find("_loseObjects"));
			Assert.Equal(GameServer.ModesApis.MAX_BATTLE_COUNT, UnityEngine.GameObject.Find("_loseOrbgrid").transform.childCount);
			Assert.Same(UnityEngine.GameObject.Find("_loseObjects").transform, UnityEngine.GameObject.Find("_loseOrbgrid").transform.parent);

			// Retired, and the other two entries made and retired: with none left the page's entry is greyed, not offered.
			Click("_retireButton");
			Click("button1");
			for (int i = 1; i < GameServer.Server.COMPETITION_MAX_ENTRIES; i++)
			{
				var entry = new CompetitionEntryTask();
				entry.SetParameter(ArenaData.eARENA_PAY.Rupy);
				Assert.Equal(1, Connect(entry));
				Assert.Equal(1, Connect(new CompetitionRetireTask()));
			}
			Click("button1");
			Step(() => MyPageMenu.Instance != null && MyPageMenu.Instance.IsSetupComplete && UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.MyPage));
			UIManager.GetInstance()._Footer._underButtons[MyPageMenu.ARENA_INDEX].SendMessage("OnClick");
			UnityEngine.PlayerLoopRunner.RunFrames(300);
			Click("_competitonCardPanel");
			Step(() => UnityEngine.GameObject.Find("_competitionEntryRoot/ButtonEntry") != null);
			UnityEngine.PlayerLoopRunner.RunFrames(100);
			Assert.Equal(0, Data.ArenaData.CompetitionData.RestEntryCount);
			Assert.False(UnityEngine.GameObject.Find("_competitionEntryRoot/ButtonEntry").GetComponent<UIButton>().isEnabled);
		}

		//! A task's round trip: 1 on success, else its result code.
		private static int Connect(BaseTask task)
		{
			int code = 0;
			Cute.Toolbox.NetworkManager.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, r => code = 1, r => code = -1, c => code = c, false, false, false));
			Step(() => code != 0);
			return code;
		}

		/// <summary>
		/// A two-pick competition entered: back from its draft the page offers the entry's resume, not
		/// a second entry, and a second entry is refused without its fee.
		/// </summary>
		[Fact]
		public void TwoPickCompetition_EnteredUserIsOfferedResumeAndASecondEntryIsRefused()
		{
			_server.CompetitionTwoPick = true;
			EnterCompetitionWithRupies();
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Competition2Pick));
			Click("Competition2Pick/TopBar/BackButton");
			Step(() => UnityEngine.GameObject.Find("_competitionEntryRoot/ButtonResume") != null);
			Assert.Null(UnityEngine.GameObject.Find("_competitionEntryRoot/ButtonEntry"));
			// The entry lies in the competition's root, which the page slides in with it.
			Assert.NotNull(UnityEngine.GameObject.Find("_competitionRoot/_competitionEntryRoot/ButtonResume"));
			// The page opens on the competition's panel alone: the challenge panel's button hides with its panel.
			Assert.Null(UnityEngine.GameObject.Find("_challengeCardPanelButton"));
			Assert.Null(UnityEngine.GameObject.Find("_conventionCardButtonTitle"));
			// Its challenge lasts until the run is over: not disqualified (Colosseum_0051).
			Assert.Equal("Colosseum_0050", UnityEngine.GameObject.Find("_ownAfterStatusLabel").GetComponent<UILabel>().text);
			// Home and the competition's panel again, twice: each entry button keeps its one label, the hidden entry button too.
			for (int visit = 0; visit < 2; visit++)
			{
				UIManager.GetInstance()._Footer._underButtons[0].SendMessage("OnClick");
				UnityEngine.PlayerLoopRunner.RunFrames(300);
				UIManager.GetInstance()._Footer._underButtons[MyPageMenu.ARENA_INDEX].SendMessage("OnClick");
				UnityEngine.PlayerLoopRunner.RunFrames(300);
				Click("_competitonCardPanel");
			}
			UnityEngine.Transform resume = UnityEngine.GameObject.Find("_competitionEntryRoot/ButtonResume").transform;
			Assert.Equal("Arena_0024", Assert.Single(resume.GetComponentsInChildren<UILabel>(true)).text);
			Assert.Equal("Competition_0012", Assert.Single(resume.parent.Find("ButtonEntry").GetComponentsInChildren<UILabel>(true)).text);

			var entry = new CompetitionEntryTask();
			entry.SetParameter(ArenaData.eARENA_PAY.Rupy);
			int code = 0;
			Cute.Toolbox.NetworkManager.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(entry, r => code = 1, r => code = -1, c => code = c, false, false, false));
			Step(() => code != 0);
			Assert.Equal(GameServer.Server.RESULT_BAD_REQUEST, code);
			Assert.Equal(GameServer.Server.START_RUPY - GameServer.Server.ARENA_ENTRY_RUPY, _server.GetUser(Cute.Certification.ViewerId).Goods[(GameServer.Server.GOODS_RUPY, 0)]);
		}
	}
}
