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
	/// Arena and special modes: the practice puzzle's battle, and the two-pick draft against the
	/// server stand-in's API paths, each answer read as the draft tasks' Parse reads it, into
	/// Data.TwoPickInfo. The tasks' own round trips are in ModesRoundTripTests below.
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

		private sealed class Client
		{
			private readonly GameServer.Server server = new GameServer.Server();
			private readonly string udid = System.Guid.NewGuid().ToString("N");
			private readonly string viewerId;

			public Client()
			{
				viewerId = Call("tool/signup", "{}")["data_headers"]["viewer_id"].ToString();
			}

			public JsonData Call(string path, string body)
			{
				return JsonMapper.ToObject(server.Handle(path, body, udid, viewerId));
			}
		}

		[Fact]
		public void TwoPickDraft_PicksClassAndCardsIntoADeck()
		{
			Client client = new Client();

			// EntryTask: entry and run info replaced from the answer.
			JsonData entry = client.Call("arena_two_pick/entry", "{\"consume_item_type\":2}");
			Data.TwoPickInfo = new TwoPickInfo(entry["data"], entry["data_headers"]);
			int[] offered = new Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick.Entry(entry["data"]).candidateClassIds;
			Assert.Equal(3, offered.Length);
			Assert.Equal(TwoPickInfo.PREPARE_STATE.CLASS_SELECT, Data.TwoPickInfo.GetPrepareState());

			// ClassCharaChooseTask.Parse.
			int classId = offered[1];
			JsonData chosen = client.Call("arena_two_pick/class_choose", "{\"class_id\":" + classId + "}");
			Assert.Equal(1, chosen["data_headers"]["result_code"].ToInt());
			Data.TwoPickInfo.SetClassInfo(chosen["data"]["class_info"]);
			Data.TwoPickInfo.SetDeckInfo(chosen["data"]["deck_info"]);
			Data.TwoPickInfo.SetCandidateCardList(chosen["data"]["candidate_card_list"]);
			Assert.Equal(classId, Data.TwoPickInfo.classInfo.selectedClassId);
			Assert.Equal(TwoPickInfo.PREPARE_STATE.CARD_SELECT, Data.TwoPickInfo.GetPrepareState());

			// CardChooseTask.Parse, a pick a turn, always the second side, until the deck is done.
			List<int> expected = new List<int>();
			int picks = 0;
			while (!Data.TwoPickInfo.deckInfo.isSelectCompleted)
			{
				var side = Data.TwoPickInfo.candidateCardInfo.candidateCards[1];
				expected.Add(side.cardId1);
				expected.Add(side.cardId2);
				JsonData picked = client.Call("arena_two_pick/card_choose", "{\"selected_id\":" + side.id + "}");
				Assert.Equal(1, picked["data_headers"]["result_code"].ToInt());
				Data.TwoPickInfo.SetDeckInfo(picked["data"]["deck_info"]);
				if (!Data.TwoPickInfo.deckInfo.isSelectCompleted)
				{
					Data.TwoPickInfo.SetCandidateCardList(picked["data"]["candidate_card_list"]);
				}
				Assert.True(++picks <= 15);
			}

			Assert.Equal(15, picks);
			Assert.Equal(classId, Data.TwoPickInfo.deckInfo.classId);
			Assert.Equal(expected, Data.TwoPickInfo.deckInfo.cardIds);
			Assert.Equal(TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED, Data.TwoPickInfo.GetPrepareState());

			// TopTask on a later visit finds the run where it stands.
			JsonData top = client.Call("arena_two_pick/top", "{\"mode\":0}");
			TwoPickInfo resumed = new TwoPickInfo(top["data"], top["data_headers"]);
			Assert.Equal(TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED, resumed.GetPrepareState());
			Assert.Equal(30, resumed.deckInfo.cardIds.Length);
		}

		[Fact]
		public void TwoPickInfo_AChaosOfferKeepsItsLeadersAndCarriesThePickToTheClass()
		{
			var info = new TwoPickInfo();
			info.SetClassInfo(JsonMapper.ToObject(
				"{\"chaos_chara_list\":[{\"chaos_id\":11,\"class_id\":3,\"chara_id\":300},{\"chaos_id\":12,\"class_id\":5,\"chara_id\":500}]," +
				"\"selected_chaos_id\":12,\"selected_chara_id\":500,\"selected_class_id\":5}"));
			Assert.Equal(new[] { 3, 5 }, info.chaosInfo.CharaData.Select(c => c.ClassId));
			Assert.Equal(5, info.classInfo.selectedClassId);
			Assert.Equal(12, info.classInfo.SelectedChaosId);
			Assert.Equal(500, info.classInfo.selectedCharacterId);
		}

		[Fact]
		public void TwoPickInfo_WithoutAnEntryIsNoEntry()
		{
			Assert.Equal(TwoPickInfo.PREPARE_STATE.NO_ENTRY, new TwoPickInfo(JsonMapper.ToObject("{}"), null).GetPrepareState());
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
			var watch = System.Diagnostics.Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < 10000)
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

		[Fact]
		public void TwoPick_ADraftedDeckIsLoadedByTopAndMatchesIntoItsBattle()
		{
			// A finished draft on the server (the draft itself is tested above).
			var user = _server.GetUser(Cute.Certification.ViewerId);
			Func<string, string, JsonData> call = (path, body) => JsonMapper.ToObject(_server.Handle(path, body, user.Udid, user.ViewerId.ToString()));
			int classId = call("arena_two_pick/entry", "{}")["data"]["candidate_class_ids"][0].ToInt();
			JsonData picks = call("arena_two_pick/class_choose", "{\"class_id\":" + classId + "}")["data"];
			while (!picks["deck_info"]["is_select_completed"].ToBoolean())
			{
				picks = call("arena_two_pick/card_choose", "{\"selected_id\":" + picks["candidate_card_list"][0]["id"] + "}")["data"];
			}

			var top = new Wizard.Scripts.Network.Task.Arena.TwoPick.TopTask();
			top.SetParameter();
			Assert.Equal(1, Send(top));
			Assert.Equal(TwoPickInfo.PREPARE_STATE.SETTING_COMPLETED, Data.TwoPickInfo.GetPrepareState());
			Assert.Equal(30, Data.TwoPickInfo.deckInfo.cardIds.Length);

			// The battle button's matching: the first ask waits, another player's ask pairs them.
			_server.Realtime = new GameServer.RealtimeServer();
			_server.Realtime.UseUsersOf(_server);
			_server.Realtime.Start(GameServer.Server.FreePort());
			try
			{
				GameMgr.GetIns().GetDataMgr().TwoPickFormat = TwoPickFormat.Normal;
				var matching = new Wizard.Scripts.Network.Task.Arena.TwoPick.TwoPickDoMatchingTask();
				matching.SetParameter(Data.TwoPickInfo.deckInfo.entryId, 1, 0);
				Assert.Equal(1, Send(matching));
				Assert.Equal(GameServer.RealtimeServer.MATCHING_WAITING, Data.DoMatchingDetail.data.matchingState);

				JsonData other = JsonMapper.ToObject(_server.Handle("tool/signup", "{}", "other-udid", "0"));
				string otherId = other["data_headers"]["viewer_id"].ToString();
				JsonData paired = JsonMapper.ToObject(_server.Handle("arena_two_pick_battle/do_matching", "{\"deck_no\":1}", "other-udid", otherId))["data"];

				matching = new Wizard.Scripts.Network.Task.Arena.TwoPick.TwoPickDoMatchingTask();
				matching.SetParameter(Data.TwoPickInfo.deckInfo.entryId, 0, 1);
				Assert.Equal(1, Send(matching));
				Assert.Equal(GameServer.RealtimeServer.MATCHING_SUCCEEDED, Data.DoMatchingDetail.data.matchingState);
				Assert.Equal(paired["battle_id"].ToString(), Data.DoMatchingDetail.data.battleId);
				Assert.Equal(_server.Realtime.Url, Cute.CustomPreference.GetNodeServerURL());
			}
			finally
			{
				_server.Realtime.Stop();
			}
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
			var watch = System.Diagnostics.Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < 30000)
			{
				UnityEngine.PlayerLoopRunner.Step();
			}
			Assert.True(done(), "timed out in " + UIManager.GetInstance()?.GetCurrentScene());
		}

		private static void Click(string path)
		{
			UnityEngine.GameObject.Find(path).SendMessage("OnClick");
			UnityEngine.PlayerLoopRunner.Step();
		}

		/// <summary>Boots to the home screen as the player's start script does, and opens the Solo Play page.</summary>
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
		/// button starts its battle on the puzzle's board (no mulligan); ending the turn with the
		/// enemy leader standing is judged a failure and the result screen comes.
		/// </summary>
		[Fact]
		public void PracticePuzzle_StartsFromTheSoloPageOnItsBoardAndIsJudged()
		{
			SoloPlayPage();
			Click("_practiceButton");
			Click("_practiceBattlePazzle");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.PracticePuzzle) && UnityEngine.GameObject.Find("_plateOriginal000/_button") != null);
			Click("_plateOriginal000/_button");
			Click("_decideButton");
			Step(() => UnityEngine.GameObject.Find("_rowPrefab/_normalButton") != null);
			Click("_rowPrefab/_normalButton");

			Step(() => BattleManagerBase.GetIns() is PuzzleBattleManager mgr && mgr.SBattleLoad != null && mgr.SBattleLoad.IsBattleSceneStarted
				&& mgr.GetCurrentPhase() is Wizard.Battle.Phase.MainPhase);
			var puzzle = (PuzzleBattleManager)BattleManagerBase.GetIns();
			Assert.Equal(1, puzzle.PuzzleQuestData.Id);
			Assert.Equal(5, puzzle.BattlePlayer.Pp);
			Assert.Equal(5, puzzle.BattleEnemy.Class.Life);
			Assert.True(puzzle.BattlePlayer.IsSelfTurn);

			Step(() =>
			{
				if (puzzle.VfxMgr.IsEnd)
				{
					puzzle.BattlePlayer.PlayerBattleView.TurnEndButtonUI.GetTurnEndButton().SendMessage("OnClick");
				}
				return puzzle.IsBattleEnd;
			});
			Assert.Equal(BattleManagerBase.BATTLE_RESULT_TYPE.LOSE, puzzle.BattleResult);
			Step(() => UnityEngine.Object.FindObjectsOfType<BattleResultUIController>(true).Single().IsResultOn);
		}

		/// <summary>
		/// Quest: the Solo page's quest button opens the quest selection; the quest opponent is
		/// tapped and decided, a complete deck confirmed, and the stage's battle opens against the
		/// stage's opponent.
		/// </summary>
		[Fact]
		public void Quest_OpensFromTheSoloPageAndStartsTheStageBattle()
		{
			SoloPlayPage();
			Click("_questButton");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.QuestSelectionPage) && UnityEngine.GameObject.Find("_bossRushButtonPrefab1/_button") != null);
			Click("_questButtonPrefab0/_button");
			Click("_decideButton");
			ConfirmStarterDeck();
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Battle) && BattleManagerBase.GetIns()?.SBattleLoad != null && BattleManagerBase.GetIns().SBattleLoad.isLoadEnd);
			Assert.Equal(GameServer.QuestApis.QUEST_STAGE_ID, _server.GetUser(Cute.Certification.ViewerId).QuestStageStarted);
			Assert.Equal(Wizard.Battle.Card.CardBasePrm.ClanType.ROYAL, BattleManagerBase.GetIns().BattleEnemy.Class.Clan);
		}

		/// <summary>
		/// Boss rush: the quest selection's boss rush button and decide take a complete deck to
		/// register and open the lobby, where an ability is picked and the battle button starts the
		/// first boss's battle.
		/// </summary>
		[Fact]
		public void BossRush_OpensItsLobbyFromTheQuestSelectionAndStartsTheBossBattle()
		{
			SoloPlayPage();
			Click("_questButton");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.QuestSelectionPage) && UnityEngine.GameObject.Find("_bossRushButtonPrefab1/_button") != null);
			Click("_bossRushButtonPrefab1/_button");
			Click("_decideButton");
			ConfirmStarterDeck();
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.BossRushLobby) && UnityEngine.GameObject.Find("_abilityObjectsGrid/_abilityObjectOriginal/_selectButton") != null);
			Assert.NotNull(_server.GetUser(Cute.Certification.ViewerId).BossRush);
			Click("_abilityObjectsGrid/_abilityObjectOriginal/_selectButton");
			Step(() => _server.GetUser(Cute.Certification.ViewerId).BossRush.Abilities.Count == 1);
			Click("_battleButton");
			Step(() => _server.GetUser(Cute.Certification.ViewerId).BossRush.InBattle && UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Battle));
		}

		/// <summary>In the open deck selection, the first complete deck (starter_forest) is chosen and confirmed.</summary>
		private static void ConfirmStarterDeck()
		{
			Step(() => UnityEngine.Object.FindObjectsOfType<DeckUI>().Any(d => d.Deck != null && d.Deck.IsUsable()));
			UnityEngine.Object.FindObjectsOfType<DeckUI>().First(d => d.Deck != null && d.Deck.IsUsable()).gameObject.SendMessage("OnClick");
			Step(() => UIManager.GetInstance().NowOpenDialog != null && UIManager.GetInstance().NowOpenDialog.transform.Find("_titleLabel").GetComponent<UILabel>().text == "Dia_DeckSelect_001_Title");
			UIManager.GetInstance().NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
		}
	}
}
