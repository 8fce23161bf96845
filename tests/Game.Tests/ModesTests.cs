using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Wizard.Battle.Card;
using LitJson;
using Wizard;
using Wizard.Scripts.Network.Data.TaskData.Arena;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The practice puzzle's rules: its board, cleared by defeating the enemy leader this turn,
	/// failed by ending the turn. Its screen, and the other modes, are in ModesScreenTests below.
	/// </summary>
	public class ModesTests : IDisposable
	{
		public void Dispose()
		{
			BattleManagerBase.GetIns()?.DisposeBattleGameObj();
		}

		private static string MasterFile(string name)
		{
			string dir = AppContext.BaseDirectory;
			while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
			{
				dir = Path.GetDirectoryName(dir);
			}
			Assert.NotNull(dir);
			return File.ReadAllText(Path.Combine(dir, "src", "Resources", "Master", name));
		}

		private static PuzzleBattleManager StartPuzzle(int id)
		{
			var cards = CardBasePrm.ParseMaster(MasterFile("battle_card_master.txt"));
			var puzzle = PuzzleQuestData.ParseMaster(MasterFile("puzzle_quest_master.txt")).First(p => p.Id == id);
			var mgr = new PuzzleBattleManager(7);
			mgr.SetupPuzzle(puzzle, cards);
			return mgr;
		}

		[Fact]
		public void PracticePuzzle_StartsOnItsBoardAndIsClearedByDefeatingTheLeaderThisTurn()
		{
			var mgr = StartPuzzle(1);
			var player = mgr.BattlePlayer;
			var enemy = mgr.BattleEnemy;
			Assert.True(BattleManagerBase.GetIns().IsPuzzleMgr);
			Assert.Equal(5, player.Pp);
			Assert.Equal(5, enemy.Class.Life);
			Assert.Equal(2, player.HandCardList.Count);

			var guard = enemy.InPlayCards.Single();
			var fighter = player.InPlayCards.Single();
			var thorn = player.HandCardList.First(c => c.BaseParameter.CardId == 100111040);
			var rider = player.HandCardList.First(c => c.BaseParameter.CardId == 100011040);
			Assert.False(fighter.CanAttackTo(enemy.Class));

			mgr.OperateMgr.PlayCard(thorn, true, new List<BattleCardBase> { guard });
			Assert.True(guard.IsDead);
			mgr.OperateMgr.PlayCard(rider, true);
			mgr.OperateMgr.Attack(rider, enemy.Class, true);
			mgr.OperateMgr.Attack(fighter, enemy.Class, true);
			mgr.Update(0f);

			Assert.True(mgr.IsBattleEnd);
			Assert.Equal(BattleManagerBase.BATTLE_RESULT_TYPE.WIN, mgr.BattleResult);
			Assert.Equal("puzzle_clear_001", mgr.PuzzleQuestData.ClearVoiceId);
		}

		[Fact]
		public void PracticePuzzle_EndingTheTurnWithTheLeaderStandingFailsAndARetryLaysItOutAgain()
		{
			var mgr = StartPuzzle(1);
			mgr.TurnEnd();
			mgr.Update(0f);
			Assert.Equal(BattleManagerBase.BATTLE_RESULT_TYPE.LOSE, mgr.BattleResult);

			mgr.Retry();
			Assert.Equal(1, mgr.RetryCount);
			Assert.False(mgr.IsBattleEnd);
			Assert.Equal(5, mgr.BattlePlayer.Pp);
			Assert.Equal(5, mgr.BattleEnemy.Class.Life);
		}
	}

	/// <summary>
	/// Boss rush and quests through the program's tasks and NetworkManager against the server
	/// stand-in on loopback, the player loop running frames.
	/// </summary>
	[Collection("PlayerPrefs")]
	public class ModesRoundTripTests : IDisposable
	{
		private readonly GameServer.Server _server = new GameServer.Server();
		private readonly string _oldUrl = Environment.GetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL);
		private readonly Cute.NetworkManager _manager;

		public ModesRoundTripTests()
		{
			_server.Start(GameServer.Server.FreePort());
			Environment.SetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
			UnityEngine.PlayerLoopRunner.Reset();
			UnityEngine.PlayerPrefs.DeleteAll();
			UnityEngine.Resources.ResourcesRoot = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(MasterDir())), "Resources");
			Cute.Certification.InitializeFileds();
			// The program boots as the player starts it; its managers (network, GameMgr) are the ones used here.
			var boot = new UnityEngine.GameObject("BootSystem").AddComponent<Cute.BootSystem>();
			RunFramesUntil(() => boot.IsBootFinished);
			_manager = Cute.Toolbox.NetworkManager;
			_manager.Certification();
			var certification = _manager._certification;
			_manager.StartCoroutine(certification.Login());
			RunFramesUntil(() => certification.IsLoginDone);
			Assert.NotNull(GameMgr.GetIns().GetDataMgr());
			// A kept deck of the player's, as deck/update left it.
			_server.GetUser(Cute.Certification.ViewerId).Decks[1] = (System.Text.Json.Nodes.JsonObject)System.Text.Json.Nodes.JsonNode.Parse(
				"{\"deck_no\":1,\"deck_name\":\"Mine\",\"class_id\":1,\"deck_format\":1,\"card_id_array\":[100011010,100011020]}");
		}

		public void Dispose()
		{
			UnityEngine.PlayerLoopRunner.Reset();
			UnityEngine.Resources.ResourcesRoot = null;
			Environment.SetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
			_server.Stop();
		}

		private static string MasterDir()
		{
			string dir = AppContext.BaseDirectory;
			while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
			{
				dir = Path.GetDirectoryName(dir);
			}
			return Path.Combine(dir, "src", "Resources", "Master");
		}

		private static void RunFramesUntil(Func<bool> done)
		{
			for (int step = 0; !done() && step < 10000; step++)
			{
				UnityEngine.PlayerLoopRunner.Step();
				System.Threading.Thread.Sleep(1);
			}
			Assert.True(done(), "timed out");
		}

		private int Send(Cute.NetworkTask task)
		{
			int code = 0;
			_manager.StartCoroutine(_manager.Connect(task, r => code = 1, r => code = -1, c => code = c, false, false, false, true));
			RunFramesUntil(() => code != 0);
			return code;
		}

		private static DeckData Deck()
		{
			var deck = new DeckData(Format.Rotation, DeckAttributeType.CustomDeck);
			deck.Initialize(JsonMapper.ToObject("{\"deck_no\":1,\"class_id\":1,\"card_id_array\":[100011010,100011020]}"));
			return deck;
		}

		[Fact]
		public void BossRush_OpensWithTheRegisteredDeckAndStartsTheBossBattleWithThePickedAbility()
		{
			var register = new QuestBossRushRegisterDeckTask();
			register.SetParameter(Deck());
			Assert.Equal(1, Send(register));

			var lobby = new BossRushLobbyInfoTask();
			Assert.Equal(1, Send(lobby));
			Assert.Equal(1, lobby.Data.Deck.GetDeckID());
			Assert.True(lobby.Data.NeedAbilityDecideFinish);
			BossRushLobbyAbilityCandidateData candidate = lobby.Data.AbilityCandidateData[0];

			var ability = new QuestBossRushSetAbilityTask();
			ability.SetParameter(candidate.AbilityId, false, 5, 5);
			Assert.Equal(1, Send(ability));
			lobby = new BossRushLobbyInfoTask();
			Assert.Equal(1, Send(lobby));
			Assert.False(lobby.Data.NeedAbilityDecideFinish);
			Assert.Equal(candidate.CardName, lobby.Data.AbilityList.Single().Name);
			BossRushLobbyBossData boss = lobby.Data.CurrentBattleBossData;
			Assert.Same(lobby.Data.BossDataList[0], boss);

			var start = new BossRushStartTask(lobby.Data);
			Assert.Equal(1, Send(start));
			DataMgr.SpecialBattleSetting setting = GameMgr.GetIns().GetDataMgr().SpecialBattleSettingInfo;
			Assert.Equal(lobby.Data.AbilityList[0].Skill, setting.PlayerAttachSkill);
			Assert.Equal(25, setting.PlayerStartLife);
			Assert.Equal(25, setting.PlayerMaxLife);
			Assert.Equal(boss.Life, setting.EnemyStartLife);
			Assert.Contains("class_life", GameMgr.GetIns().GetDataMgr().MissionNecessaryInformation.Names);

			lobby = new BossRushLobbyInfoTask();
			Assert.Equal(1, Send(lobby));
			Assert.Equal(BossRushLobbyBossData.BattleStatus.CURRENT_BATTLE, lobby.Data.CurrentBattleBossData.Status);
		}

		[Fact]
		public void BossRush_HiddenBossBattleKeepsItsBattleTypeThroughTheDataReloadAndStartsAtFullLife()
		{
			var ability = new BossRushLobbyAbilityData(JsonMapper.ToObject("{\"card_id\":117031020,\"name\":\"Life\",\"skill\":\"life_up\"}"));
			var start = new BossRushHiddenBattleStartTask(Deck(), new List<BossRushLobbyAbilityData> { ability, ability });
			Assert.Equal(1, Send(start));
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
			Assert.Equal(DataMgr.BattleType.SecretBossQuest, dataMgr.m_BattleType);
			Assert.Equal(1, dataMgr.BossRushBattleData.MaxBattleCount);
			Assert.Equal(start.QuestBossData.CharacterId, dataMgr.BossRushBattleData.CharaId);
			Assert.Equal(30, dataMgr.SpecialBattleSettingInfo.PlayerStartLife);
			Assert.Equal(30, dataMgr.SpecialBattleSettingInfo.PlayerMaxLife);
			Assert.Equal("life_up,life_up", dataMgr.SpecialBattleSettingInfo.PlayerAttachSkill);
		}

		[Fact]
		public void BossRush_StartWithoutARegisteredDeckIsRefusedAndLeavesNoBattleSetting()
		{
			var lobby = new BossRushLobbyInfoTask();
			Assert.Equal(1, Send(lobby));
			Assert.Null(lobby.Data.Deck);
			GameMgr.GetIns().GetDataMgr().SetSpecialBattleSetting(null, "old", "", 0, 0, 1, 1, 1, "", "", "", "", "", 0, false, 0);
			Assert.NotEqual(1, Send(new BossRushStartTask(lobby.Data)));
			Assert.Equal(string.Empty, GameMgr.GetIns().GetDataMgr().SpecialBattleSettingInfo.PlayerAttachSkill);
		}

		[Fact]
		public void Quest_OpensItsStageDeckListAndStartsTheStageBattle()
		{
			var decks = new QuestDeckListTask();
			decks.SetParameter(3);
			Assert.Equal(1, Send(decks));
			DeckData deck = decks.DeckGroupListData.DeckGroupList.SelectMany(g => g.DeckDataList).Single(d => d.DeckAttributeType == DeckAttributeType.CustomDeck);
			Assert.Equal("Mine", deck.GetDeckName());

			new QuestLastUsedDeckSaveDataManager().SaveDeck(3, deck);
			Assert.Equal(1, new QuestLastUsedDeckSaveDataManager().GetDeck(3).ID);

			var start = new QuestStartTask(false);
			start.SetParameter(3, 0);
			Assert.Equal(1, Send(start));
			Assert.Equal(3, _server.GetUser(Cute.Certification.ViewerId).QuestStageStarted);
			Assert.Contains("class_life", GameMgr.GetIns().GetDataMgr().MissionNecessaryInformation.Names);
		}
	}

	/// <summary>
	/// The modes as the player reaches them from the home screen, clicking the screens' own buttons
	/// (the server stand-in on loopback, the program booted by BootSystem).
	/// </summary>
	[Collection("PlayerPrefs")]
	public class ModesScreenTests : IDisposable
	{
		private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
		private readonly string _oldUrl = Environment.GetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL);
		private readonly string _oldRoot = UnityEngine.Application.DataRoot;

		public ModesScreenTests()
		{
			_server.Start(GameServer.Server.FreePort());
			Environment.SetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
			UnityEngine.Application.DataRoot = Path.Combine(Path.GetTempPath(), "modes-" + Guid.NewGuid().ToString("N"));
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
			BattleManagerBase.GetIns()?.DisposeBattleGameObj();
			UnityEngine.PlayerLoopRunner.Reset();
			GameMgr.Destroy();
			PlayerStaticData.UserName = "";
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

		private static void Click(string path)
		{
			Click(UnityEngine.GameObject.Find(path));
		}

		private static void Click(UnityEngine.GameObject button)
		{
			button.SendMessage("OnClick");
			UnityEngine.PlayerLoopRunner.Step();
		}

		/// <summary>Boots to the home screen as the player's start script does, and opens the Solo Play page.</summary>
		// From the Solo page, the first puzzle's battle, on its board in the player's turn.
		private static PuzzleBattleManager FirstPuzzlesBattle()
		{
			SoloPlayPage();
			// The practice menu's buttons show with the menu, and the quest's band and button with its card (the stand-in's quest open).
			Assert.Null(UnityEngine.GameObject.Find("_practiceBattlePazzle"));
			Assert.NotNull(UnityEngine.GameObject.Find("_questCardPanel/_questBand"));
			Assert.NotNull(UnityEngine.GameObject.Find("_questCardPanel/_questButton"));
			Click("_practiceButton");
			Click("_practiceBattlePazzle");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.PracticePuzzle) && UnityEngine.GameObject.Find("_plateOriginal000/_button") != null);
			Click("_plateOriginal000/_button");
			Click("_decideButton");
			Step(() => UnityEngine.GameObject.Find("_rowPrefab/_normalButton") != null);
			Click("_rowPrefab/_normalButton");
			Step(() => BattleManagerBase.GetIns() is PuzzleBattleManager mgr && mgr.SBattleLoad != null && mgr.SBattleLoad.IsBattleSceneStarted
				&& mgr.GetCurrentPhase() is Wizard.Battle.Phase.MainPhase && mgr.VfxMgr.IsEnd);
			return (PuzzleBattleManager)BattleManagerBase.GetIns();
		}

		private static void SoloPlayPage()
		{
			new UnityEngine.GameObject("CommonBackGround").AddComponent<CommonBackGround>();
			new UnityEngine.GameObject("BootSystem").AddComponent<Cute.BootSystem>();
			Step(() => UnityEngine.GameObject.Find("BtnTouchStart") != null);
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
			Step(() => MyPageMenu.Instance != null && MyPageMenu.Instance.IsSetupComplete);
			UIManager.GetInstance()._Footer._underButtons[MyPageMenu.STORY_INDEX].SendMessage("OnClick");
			Step(() => MyPageMenu.Instance.currentIndex == MyPageMenu.STORY_INDEX && UnityEngine.GameObject.Find("_questButton") != null);
			// The page's cards come in before its buttons take a tap.
			UnityEngine.PlayerLoopRunner.RunFrames(300);
		}

		/// <summary>
		/// Practice, puzzle: the puzzle list's decide opens the group's puzzles, a puzzle's normal
		/// button tells the server the puzzle starts and opens its battle on the puzzle's board (its
		/// PP, the enemy leader's life, the boards, its two hand cards); cleared this turn by the
		/// player's touches, the result screen comes and the finish is answered with the puzzle cleared.
		/// </summary>
		[Fact]
		public void PracticePuzzle_StartsFromTheSoloPageOnItsBoardAndItsClearIsFinished()
		{
			Wizard.Data.PracticePuzzleFinishData = new PracticePuzzleFinishData();
			var puzzle = FirstPuzzlesBattle();
			Assert.Equal(1, puzzle.PuzzleQuestData.Id);
			Assert.Equal("5", Label("PlayerStatusPanel/PPLabel"));
			Assert.Equal("5", UnityEngine.GameObject.Find("class_chara_2").GetComponentsInChildren<UILabel>().Single(l => l.name == "LifeLabel").text);
			Assert.Equal(1, UnityEngine.GameObject.Find("FieldCard").transform.childCount);
			Assert.Equal(1, UnityEngine.GameObject.Find("EFieldCard").transform.childCount);
			Assert.Equal(2, UnityEngine.GameObject.Find("HandDeck").transform.childCount);
			// The board the puzzle laid out shows its cards' attack and life (the enemy's guard, 1/3).
			Assert.Equal("1", Label("EFieldCard/Card_E_100211010_11/AtkLabelTemp"));
			Assert.Equal("3", Label("EFieldCard/Card_E_100211010_11/LifeLabelTemp"));
			// and its cards' base cost on both sides (the fighter's and the guard's, 2), as a card landing on the board does.
			Assert.Equal("2", Label("FieldCard/Card_P_100011020_11/NormalCostLabelTemp"));
			Assert.Equal("2", Label("EFieldCard/Card_E_100211010_11/NormalCostLabelTemp"));

			// Cleared by the player's touches: the spell dragged up and its target tapped (the guard
			// falls), the storm rider dragged up, then it and the fighter dragged onto the leader.
			var player = puzzle.BattlePlayer;
			var enemy = puzzle.BattleEnemy;
			var fighter = player.InPlayCards.Single();
			var guard = enemy.InPlayCards.Single();
			var rider = player.HandCardList.Single(c => c.BaseParameter.CardId == 100011040);
			Func<BattleCardBase, UnityEngine.Vector3> at = c => puzzle.Camera.Camera.WorldToScreenPoint(c.BattleCardView.Transform.position);
			Func<bool> idle = () => puzzle.VfxMgr.IsEnd && !puzzle.TouchControl.HasTouchProcessor;
			Action<UnityEngine.Vector3, UnityEngine.Vector3> drag = (from, to) =>
			{
				UnityEngine.Input.mousePosition = from;
				UnityEngine.Input.SetMouseButton(0, true);
				UnityEngine.PlayerLoopRunner.RunFrames(3);
				UnityEngine.Input.mousePosition = to;
				UnityEngine.PlayerLoopRunner.RunFrames(8);
				UnityEngine.Input.SetMouseButton(0, false);
				UnityEngine.PlayerLoopRunner.RunFrames(2);
			};
			var thorn = player.HandCardList.Single(c => c.BaseParameter.CardId == 100111040);
			drag(at(thorn), at(thorn) + 250f * UnityEngine.Vector3.up);
			// The target pick waits for a tap.
			Step(() => puzzle.TouchControl.HasTouchProcessor);
			UnityEngine.PlayerLoopRunner.RunFrames(100);
			drag(at(guard), at(guard));
			Step(() => guard.IsDead && idle());
			drag(at(rider), at(rider) + 250f * UnityEngine.Vector3.up);
			Step(() => rider.IsInplay && idle());
			drag(at(rider), at(enemy.Class));
			Step(() => enemy.Class.Life == 2 && idle());
			drag(at(fighter), at(enemy.Class));
			Step(() => UnityEngine.Object.FindObjectsOfType<BattleResultUIController>(true).Single().IsResultOn && Wizard.Data.PracticePuzzleFinishData._responseData != null);
			Assert.Equal(BattleManagerBase.BATTLE_RESULT_TYPE.WIN, puzzle.BattleResult);
			Assert.True(Wizard.Data.PracticePuzzleFinishData._responseData["data"]["is_clear"].ToBoolean());
			Assert.Null(UIManager.GetInstance().NowOpenDialog);
			// The result's home button goes back to the puzzles.
			Step(() => UnityEngine.GameObject.Find("HomeBtnObj") != null);
			Click("HomeBtnObj");
			// The puzzle list is made anew: its fade opens and its plate shows the puzzle cleared.
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.PracticePuzzle) && !UIManager.GetInstance().IsFadeClosed
				&& UnityEngine.GameObject.Find("_plateOriginal000/_alreadyClear") != null);
		}

		/// <summary>
		/// A new user's battle takes drags, as the options show: after the battle menu's options were
		/// opened on their battle tab and closed, a hand card dragged up is played.
		/// </summary>
		[Fact]
		public void PracticePuzzle_AHandCardDraggedAfterTheOptionsBattleTabWasShownIsPlayed()
		{
			var puzzle = FirstPuzzlesBattle();
			Click("m_MenuButtonObject");
			Click("_defaultMenuRoot/_settingButton");
			Click("_battleSceneRoot/_buttonBattleForBattleScene");
			// The battle's control is the one the options show: a new user's, drags.
			Assert.False(UnityEngine.GameObject.Find("MOUSE_CONTROL/_toggle").GetComponent<UIToggle>().value);
			Assert.False(BattleManagerBase.UseCustomMouse);
			Click("DialogPrefab(Clone)/button1");
			Click("_defaultMenuRoot/_backButton");
			Step(() => puzzle.VfxMgr.IsEnd);

			var rider = puzzle.BattlePlayer.HandCardList.Single(c => c.BaseParameter.CardId == 100011040);
			var from = puzzle.Camera.Camera.WorldToScreenPoint(rider.BattleCardView.Transform.position);
			UnityEngine.Input.mousePosition = from;
			UnityEngine.Input.SetMouseButton(0, true);
			UnityEngine.PlayerLoopRunner.RunFrames(3);
			UnityEngine.Input.mousePosition = from + 250f * UnityEngine.Vector3.up;
			UnityEngine.PlayerLoopRunner.RunFrames(8);
			UnityEngine.Input.SetMouseButton(0, false);
			Step(() => rider.IsInplay);
		}

		/// <summary>
		/// Quest: the Solo page's quest button opens the quest selection; the quest opponent is
		/// tapped and decided, a complete deck confirmed, and the stage's battle opens against the
		/// stage's opponent, led by the deck's class. Lost, its result sends the quest's finish.
		/// </summary>
		[Fact]
		public void Quest_StartsTheStageBattleFromTheSoloPageAndFinishesIt()
		{
			SoloPlayPage();
			Click("_questButton");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.QuestSelectionPage) && UnityEngine.GameObject.Find("_bossRushButtonPrefab1/_button") != null);
			Click("_questButtonPrefab0/_button");
			Click("_decideButton");
			DeckData deck = ConfirmStarterDeck(true);
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Battle) && BattleManagerBase.GetIns()?.SBattleLoad != null && BattleManagerBase.GetIns().SBattleLoad.isLoadEnd);
			Assert.Equal(Wizard.Battle.Card.CardBasePrm.ClanType.ROYAL, BattleManagerBase.GetIns().BattleEnemy.Class.Clan);
			Assert.Equal(deck.GetDeckClassID(), (int)GameMgr.GetIns().GetDataMgr().GetPlayerCharaData().clan);
			LoseAndFinish(UIManager.ViewScene.QuestSelectionPage);
		}

		/// <summary>
		/// Boss rush: the quest selection's boss rush button and decide take a complete deck to
		/// register and open the lobby, where an ability is picked and the battle button starts the
		/// first boss's battle. Lost, its result sends the boss rush's finish.
		/// </summary>
		[Fact]
		public void BossRush_StartsTheBossBattleFromItsLobbyAndFinishesIt()
		{
			SoloPlayPage();
			Click("_questButton");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.QuestSelectionPage) && UnityEngine.GameObject.Find("_bossRushButtonPrefab1/_button") != null);
			Click("_bossRushButtonPrefab1/_button");
			Click("_decideButton");
			ConfirmStarterDeck();
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.BossRushLobby) && UnityEngine.GameObject.Find("_abilityObjectsGrid/_abilityObjectOriginal/_selectButton") != null);
			Click("_abilityObjectsGrid/_abilityObjectOriginal/_selectButton");
			UnityEngine.PlayerLoopRunner.RunFrames(300);
			Click("_battleButton");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Battle) && BattleManagerBase.GetIns()?.SBattleLoad != null && BattleManagerBase.GetIns().SBattleLoad.isLoadEnd);
			Assert.Equal(DataMgr.BattleType.BossRushQuest, GameMgr.GetIns().GetDataMgr().m_BattleType);
			LoseAndFinish(UIManager.ViewScene.BossRushLobby);
			// The run counts its turns; a lost battle ends it: the lobby offers its end.
			Assert.NotEqual(0, Wizard.Data.QuestFinish.data.BossRushTotalTurn);
			Step(() => UnityEngine.GameObject.Find("_loseButton") != null && UnityEngine.GameObject.Find("_totalTurn")?.GetComponent<UILabel>().text == Wizard.Data.SystemText.Get("BossRush_0040"));
			// The lobby after the battle has its footer again, and its back button goes to the quest selection.
			Step(() => UnityEngine.GameObject.Find("BossRushLobby/TopBar/BackButton") != null);
			Click("BossRushLobby/TopBar/BackButton");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.QuestSelectionPage));
		}

		/// <summary>
		/// The mulligan kept, the player gives up the battle: the result screen comes and the finish
		/// is answered; the boss rush's run result, tapped, and the result's home button go back to
		/// the mode's screen.
		/// </summary>
		private static void LoseAndFinish(UIManager.ViewScene back)
		{
			Wizard.Data.QuestFinish.data = new QuestFinishDetail();
			var mgr = BattleManagerBase.GetIns();
			Step(() => mgr.GetCurrentPhase() is Wizard.Battle.Phase.MulliganPhase && mgr.VfxMgr.IsEnd);
			Click(mgr.BattleUIContainer.transform.Find("MulliganDecideButton").gameObject);
			Step(() => mgr.GetCurrentPhase() is Wizard.Battle.Phase.MainPhase);
			// The battle menu shows its own retire only: the quest's menu, the boss rush the default one.
			bool quest = back == UIManager.ViewScene.QuestSelectionPage;
			Click("m_MenuButtonObject");
			Step(() => UnityEngine.GameObject.Find(quest ? "_questMenuRoot/_questRetireButton" : "_defaultMenuRoot/_retireButton") != null);
			Assert.Null(UnityEngine.GameObject.Find(quest ? "_retireButton" : "_questRetireButton"));
			if (quest)
			{
				// Its mission button lists the stage's missions (quest/mission, asked as the stage began); closed, the menu comes back.
				Click("_questMenuRoot/_questMissionButton");
				Step(() => UnityEngine.GameObject.Find("_questMissionDialogPrefab(Clone)/_grid/Mission_1") != null);
				Assert.Equal(3, UnityEngine.GameObject.Find("_questMissionDialogPrefab(Clone)/_grid").transform.childCount);
				Assert.Equal("Win the battle", UnityEngine.GameObject.Find("_questMissionDialogPrefab(Clone)/_grid/Mission_1/_itemNameLabel").GetComponent<UILabel>().text);
				Click("DialogPrefab(Clone)/_closeButton");
				Step(() => UnityEngine.GameObject.Find("_questMenuRoot/_questBackButton") != null);
			}
			Click(quest ? "_questMenuRoot/_questBackButton" : "_defaultMenuRoot/_backButton");
			// The boss rush's turns count from the player's first turn.
			Step(() => quest || (mgr.BattlePlayer.IsSelfTurn && mgr.VfxMgr.IsEnd));
			mgr.BattlePlayer.SetLose(Wizard.Battle.Player.BattlePlayerBase.LoseReason.Special);
			mgr.CheckBattleEnd();
			Step(() => mgr.IsBattleEnd);
			Step(() => UnityEngine.Object.FindObjectsOfType<BattleResultUIController>(true).Single().IsResultOn);
			Step(() => Wizard.Data.QuestFinish.data._responseData != null);
			Assert.Null(UIManager.GetInstance().NowOpenDialog);
			if (back == UIManager.ViewScene.BossRushLobby)
			{
				// The run's result takes a tap once it has come in.
				Step(() =>
				{
					UnityEngine.GameObject.Find("_bossRushTouchCollider")?.SendMessage("OnClick");
					return UnityEngine.GameObject.Find("HomeBtnObj") != null;
				});
			}
			Step(() => UnityEngine.GameObject.Find("HomeBtnObj") != null);
			if (quest)
			{
				// The result's mission button lists the quest's missions; its close button closes them.
				var result = UnityEngine.Object.FindObjectsOfType<BattleResultUIController>(true).Single();
				Assert.Null(result._missionDialog);
				Click("MissionBtnObj");
				Step(() => result._missionDialog != null && UnityEngine.GameObject.Find("_questAllConfirmDialogOriginal(Clone)/_grid/Mission_1") != null);
				Assert.Equal(3, UnityEngine.GameObject.Find("_questAllConfirmDialogOriginal(Clone)/_grid").transform.childCount);
				Assert.Equal("Quest_0005", result._missionDialog.transform.Find("_titleLabel").GetComponent<UILabel>().text);
				Click(result._missionDialog.transform.Find("_closeButton").gameObject);
				Step(() => UnityEngine.GameObject.Find("_questAllConfirmDialogOriginal(Clone)") == null);
			}
			else
			{
				// The boss rush has no quest missions (as its battle menu): the result's mission button lists the player's missions (mission/info).
				var result = UnityEngine.Object.FindObjectsOfType<BattleResultUIController>(true).Single();
				Click("MissionBtnObj");
				Step(() => result._missionDialog != null);
				Assert.Equal("Mission_0003", result._missionDialog.transform.Find("_titleLabel").GetComponent<UILabel>().text);
				Assert.Equal(GameServer.Server.MISSIONS.Length, result._missionDialog.GetComponentsInChildren<AchievementWindowBase>().Length);
				Click(result._missionDialog.transform.Find("_closeButton").gameObject);
				Step(() => UnityEngine.GameObject.Find("m_MissionBase(Clone)") == null);
			}
			Click("HomeBtnObj");
			Step(() => UIManager.GetInstance().IsCurrentScene(back));
		}

		private static string Label(string path)
		{
			return UnityEngine.GameObject.Find(path).GetComponent<UILabel>().text;
		}

		/// <summary>In the open deck selection, the first complete deck (starter_forest) is chosen and confirmed (its card list viewed first when asked).</summary>
		private static DeckData ConfirmStarterDeck(bool viewCardList = false)
		{
			Step(() => UnityEngine.Object.FindObjectsOfType<DeckUI>().Any(d => d.Deck != null && d.Deck.IsUsable()));
			DeckUI chosen = UnityEngine.Object.FindObjectsOfType<DeckUI>().First(d => d.Deck != null && d.Deck.IsUsable());
			chosen.gameObject.SendMessage("OnClick");
			Step(() => UIManager.GetInstance().NowOpenDialog != null && UIManager.GetInstance().NowOpenDialog.transform.Find("_titleLabel").GetComponent<UILabel>().text == "Dia_DeckSelect_001_Title");
			if (viewCardList)
			{
				// The confirmation's second button shows the deck's cards over the hidden dialogs, and their close brings the confirmation back.
				UIManager.GetInstance().NowOpenDialog.transform.Find("button2").gameObject.SendMessage("OnClick");
				Step(() => UnityEngine.GameObject.Find("_uiCardListPrefab(Clone)/_scrollView/_cardRoot/100011010") != null);
				// Each plate shows its card's name and cost, a follower's attack and life, and its count once (in _numLabel); a spell has no attack or life.
				CardListTemplate plate = UnityEngine.GameObject.Find("_uiCardListPrefab(Clone)/_scrollView/_cardRoot/100011010").GetComponent<CardListTemplate>();
				Assert.Equal("Goblin 1 1 2 ×1", plate._nameLabel.text + " " + plate._costLabel.text + " " + plate._atkLabel.text + " " + plate._lifeLabel.text + " " + plate._numLabel.text);
				CardListTemplate spell = UnityEngine.GameObject.Find("_uiCardListPrefab(Clone)/_scrollView/_cardRoot/100111040").GetComponent<CardListTemplate>();
				Assert.Equal("Thorn Burst 2   ×3", spell._nameLabel.text + " " + spell._costLabel.text + " " + spell._atkLabel.text + " " + spell._lifeLabel.text + " " + spell._numLabel.text);
				Assert.Single(spell.GetComponentsInChildren<UILabel>(true), l => l.text == "×3");
				Click("_uiCardListPrefab(Clone)/_closeButton");
				Step(() => UIManager.GetInstance().NowOpenDialog.gameObject.activeInHierarchy);
			}
			UIManager.GetInstance().NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
			return chosen.Deck;
		}
	}
}
