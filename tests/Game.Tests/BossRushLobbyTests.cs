using System;
using System.IO;
using System.Linq;
using LitJson;
using Wizard;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The boss rush lobby's ends of a run through the program's tasks against the server stand-in
	/// on loopback: a run won through (its bosses beaten) and its reward received, a run retired.
	/// </summary>
	[Collection("PlayerPrefs")]
	public class BossRushLobbyTests : IDisposable
	{
		private readonly GameServer.Server _server = new GameServer.Server();
		private readonly string _oldUrl = Environment.GetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL);
		private readonly Cute.NetworkManager _manager;

		public BossRushLobbyTests()
		{
			_server.Start(GameServer.Server.FreePort());
			Environment.SetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
			UnityEngine.PlayerLoopRunner.Reset();
			UnityEngine.PlayerPrefs.DeleteAll();
			string dir = AppContext.BaseDirectory;
			while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
			{
				dir = Path.GetDirectoryName(dir);
			}
			UnityEngine.Resources.ResourcesRoot = Path.Combine(dir, "src", "Resources");
			Cute.Certification.InitializeFileds();
			var boot = new UnityEngine.GameObject("BootSystem").AddComponent<Cute.BootSystem>();
			Step(() => boot.IsBootFinished);
			_manager = Cute.Toolbox.NetworkManager;
			_manager.Certification();
			var certification = _manager._certification;
			_manager.StartCoroutine(certification.Login());
			Step(() => certification.IsLoginDone);
			var deck = new DeckData(Format.Rotation, DeckAttributeType.CustomDeck);
			deck.Initialize(JsonMapper.ToObject("{\"deck_no\":1,\"class_id\":1,\"card_id_array\":[100011010,100011020]}"));
			_server.GetUser(Cute.Certification.ViewerId).Decks[1] = (System.Text.Json.Nodes.JsonObject)System.Text.Json.Nodes.JsonNode.Parse(
				"{\"deck_no\":1,\"deck_name\":\"Mine\",\"class_id\":1,\"deck_format\":1,\"card_id_array\":[100011010,100011020]}");
			var register = new QuestBossRushRegisterDeckTask();
			register.SetParameter(deck);
			Assert.Equal(1, Send(register));
		}

		public void Dispose()
		{
			UnityEngine.PlayerLoopRunner.Reset();
			UnityEngine.Resources.ResourcesRoot = null;
			Environment.SetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
			_server.Stop();
		}

		private static void Step(Func<bool> done)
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
			Step(() => code != 0);
			return code;
		}

		private BossRushLobbyData Lobby()
		{
			var lobby = new BossRushLobbyInfoTask();
			Assert.Equal(1, Send(lobby));
			return lobby.Data;
		}

		/// <summary>
		/// Every boss beaten, the lobby is at its won status (the reward button's), offers no more
		/// abilities and still shows a boss; its reward is what receive_reward gives, added to what
		/// the user holds, the hidden boss appearing with this first run won; the run is over.
		/// </summary>
		[Fact]
		public void AWonRunsRewardIsReceivedAddedToTheHoldingsAndEndsTheRun()
		{
			_server.GetUser(Cute.Certification.ViewerId).BossRush.WinCount = GameServer.QuestApis.BOSS_COUNT;
			BossRushLobbyData lobby = Lobby();
			Assert.Equal(BossRushLobbyData.BossRushStatus.FINISH_WIN, lobby.Status);
			Assert.False(lobby.NeedAbilityDecideFinish);
			Assert.Same(lobby.BossDataList.Last(), lobby.CurrentBattleBossData);
			ShopCommonRewardInfo rupies = lobby.RewardList.Single(r => r.Type == (int)UserGoods.Type.Rupy);
			int had = _server.GetUser(Cute.Certification.ViewerId).Goods[(GameServer.Server.GOODS_RUPY, 0)];

			var receive = new BossRushReceiveRewardTask();
			Assert.Equal(1, Send(receive));
			Assert.Equal(lobby.RewardList.Count, receive.RewardList.Count);
			Assert.Equal(rupies.Num, receive.RewardList.Single(r => r.reward_type == rupies.Type).reward_count);
			Assert.Equal(had + rupies.Num, PlayerStaticData.UserRupyCount);
			Assert.True(receive.IsSecretBossAppear);
			Assert.Null(Lobby().Deck);
			Assert.NotEqual(1, Send(new BossRushReceiveRewardTask()));
		}

		/// <summary>The lobby's retire ends the run: the quest page's next visit registers a new one.</summary>
		[Fact]
		public void ARetiredRunEndsAndTheNextVisitOffersANewRun()
		{
			Assert.Equal(1, Send(new BossRushRetireTask()));
			Assert.Null(Lobby().Deck);
			var quest = new QuestInfoTask();
			Assert.Equal(1, Send(quest));
			Assert.False(quest.BossRushInfo.IsDeckRegistered);
		}
	}
}
