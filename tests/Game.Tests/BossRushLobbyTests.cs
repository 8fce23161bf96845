using System;
using System.IO;
using System.Linq;
using Wizard;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The boss rush lobby's ends of a run, in the player loop against the server stand-in on
	/// loopback: a run won through and its reward received, a run retired, the hidden boss offered.
	/// </summary>
	[Collection("PlayerPrefs")]
	public class BossRushLobbyTests : IDisposable
	{
		private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
		private readonly string _oldUrl = Environment.GetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL);
		private readonly string _oldRoot = UnityEngine.Application.DataRoot;

		public BossRushLobbyTests()
		{
			_server.Start(GameServer.Server.FreePort());
			Environment.SetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
			UnityEngine.Application.DataRoot = Path.Combine(Path.GetTempPath(), "bossrush-" + Guid.NewGuid().ToString("N"));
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
			Step(() => UnityEngine.GameObject.Find(path) != null);
			UnityEngine.GameObject.Find(path).SendMessage("OnClick");
			UnityEngine.PlayerLoopRunner.Step();
		}

		private static string Label(string path)
		{
			return UnityEngine.GameObject.Find(path)?.GetComponent<UILabel>().text;
		}

		/// <summary>
		/// A new user booted to home (name given, the offers declined), the quest page's boss rush
		/// registers the first complete deck and opens its lobby, where an ability is picked.
		/// </summary>
		private static void Lobby()
		{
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
			UIManager.GetInstance()._Footer._underButtons[MyPageMenu.STORY_INDEX].SendMessage("OnClick");
			UnityEngine.PlayerLoopRunner.RunFrames(300);
			Click("_questButton");
			Click("_bossRushButtonPrefab1/_button");
			Click("_decideButton");
			Step(() => UnityEngine.Object.FindObjectsOfType<DeckUI>().Any(d => d.Deck != null && d.Deck.IsUsable()));
			UnityEngine.Object.FindObjectsOfType<DeckUI>().First(d => d.Deck != null && d.Deck.IsUsable()).gameObject.SendMessage("OnClick");
			Step(() => UIManager.GetInstance().NowOpenDialog?.transform.Find("_titleLabel").GetComponent<UILabel>().text == "Dia_DeckSelect_001_Title");
			UIManager.GetInstance().NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
			Click("_abilityObjectsGrid/_abilityObjectOriginal/_selectButton");
			UnityEngine.PlayerLoopRunner.RunFrames(300);
		}

		/// <summary>
		/// Every boss beaten (the server's run won through), the lobby opened again shows the
		/// reward button and its preview lists the run's rewards; the button shows them, adds
		/// them to what the user holds, and the hidden boss's appearance (the user's first run won)
		/// goes on to the quest page on a touch, whose next visit registers a new run.
		/// </summary>
		[Fact]
		public void AWonRunsRewardButtonGivesTheRewardsAndGoesOnToTheQuestPage()
		{
			Lobby();
			_server.GetUser(Cute.Certification.ViewerId).BossRush.WinCount = GameServer.QuestApis.BOSS_COUNT;
			Click("BossRushLobby/TopBar/BackButton");
			Click("_bossRushButtonPrefab1/_button");
			Click("_decideButton");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.BossRushLobby) && UnityEngine.GameObject.Find("_battleButton") == null && UnityEngine.GameObject.Find("_receiveRewardButton") != null);
			Click("_rewardPreviewButton");
			Step(() => UnityEngine.GameObject.FindObjectsOfType<PurchaseRewardItem>().Length == 2);
			Click("DialogPrefab(Clone)/_closeButton");
			Step(() => UIManager.GetInstance().NowOpenDialog == null);

			Click("_receiveRewardButton");
			Step(() => Label("DialogPrefab(Clone)/_titleLabel") == "Mail_0021");
			// The count held is the server's (the client's counts are static: an earlier test's user may have left one).
			Assert.Equal(1, _server.GetUser(Cute.Certification.ViewerId).Goods[(GameServer.Server.GOODS_ITEM, GameServer.Server.LEGEND_PACK_ID)]);
			Assert.Equal(1, PlayerStaticData.GetItemNum(GameServer.Server.LEGEND_PACK_ID));
			Click("DialogPrefab(Clone)/button1");
			Step(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == "BossRush_0043"));
			UnityEngine.PlayerLoopRunner.RunFrames(300);
			Click("_secretBossAnyTouchButton");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.QuestSelectionPage) && Label("_bossRushButtonPrefab1/_rewardStatusLabel") == "BossRush_0013");
		}

		/// <summary>The lobby's retire, confirmed, ends the run (BossRush_0030) and goes back to the quest page, whose next visit registers a new run.</summary>
		[Fact]
		public void TheLobbysRetireEndsTheRunAndTheNextVisitOffersANewOne()
		{
			Lobby();
			Click("_retireButton");
			Click("DialogPrefab(Clone)/button1");
			Step(() => Label("DialogPrefab(Clone)/_textLabel") == "BossRush_0030");
			Click("DialogPrefab(Clone)/button1");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.QuestSelectionPage) && Label("_bossRushButtonPrefab1/_rewardStatusLabel") == "BossRush_0013");
			Assert.Null(_server.GetUser(Cute.Certification.ViewerId).BossRush);
		}

		/// <summary>
		/// Once a run was won (the server's run moved to the won ones, the hidden boss appeared), the quest page
		/// offers the hidden boss: its button, the won run's deck and the confirm dialog start its battle against
		/// the leader after the bosses, with the run's ability on the player's leader (a special skill's buff on it),
		/// the deck list and its confirm dialog closed by the change to the battle.
		/// </summary>
		[Fact]
		public void TheQuestPageOffersTheHiddenBossAndItsBattleStarts()
		{
			Lobby();
			GameServer.Server.User user = _server.GetUser(Cute.Certification.ViewerId);
			user.BossRushCleared.Add(user.BossRush);
			user.BossRush = null;
			user.HiddenBossAppeared = true;
			Click("BossRushLobby/TopBar/BackButton");
			Click("_secretBossButtonPrefab2/_button");
			Click("_decideButton");
			Step(() => UnityEngine.Object.FindObjectsOfType<DeckUI>().Any(d => d.Deck != null && d.Deck.IsUsable()));
			UnityEngine.Object.FindObjectsOfType<DeckUI>().First(d => d.Deck != null && d.Deck.IsUsable()).gameObject.SendMessage("OnClick");
			Step(() => UnityEngine.GameObject.Find("SecretBossDeckConfirmDialog(Clone)/_cardGrid/_buttonOriginal") != null);
			UIManager.GetInstance().NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
			Step(() => BattleManagerBase.GetIns()?.BattlePlayer?.BossRushSpecialSkillList.Count > 0);
			// The change to the battle closed the deck list and its confirm dialog.
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<UILabel>(), l => l.text == "BossRush_0032" || l.text == "Common_0021");
			DataMgr data = GameMgr.GetIns().GetDataMgr();
			Assert.Equal(DataMgr.BattleType.SecretBossQuest, data.m_BattleType);
			Assert.Equal(int.Parse(GameServer.QuestApis.HiddenBoss[0]), data.GetEnemyCharaId());
			var player = BattleManagerBase.GetIns().BattlePlayer;
			Assert.Equal((int)user.BossRushCleared[0].Abilities[0]["card_id"], player.BossRushSpecialSkillList.Single().OriginalCardId);
			Assert.Contains(player.Class.BuffInfoList, b => b.SpecialSkillInfo == player.BossRushSpecialSkillList.Single());
		}
	}
}
