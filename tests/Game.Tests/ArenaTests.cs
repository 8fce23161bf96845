using System;
using System.IO;
using System.Linq;
using Wizard;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The two-pick arena as the player reaches it: the Arena page's challenge menu, the entry
	/// dialogs, TwoPickUI's class selection and card picks (the server stand-in on loopback).
	/// </summary>
	[Collection("PlayerPrefs")]
	public class ArenaTests : IDisposable
	{
		private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
		private readonly string _oldUrl = Environment.GetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL);
		private readonly string _oldRoot = UnityEngine.Application.DataRoot;

		public ArenaTests()
		{
			_server.Start(GameServer.Server.FreePort());
			Environment.SetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
			UnityEngine.Application.DataRoot = Path.Combine(Path.GetTempPath(), "arena-" + Guid.NewGuid().ToString("N"));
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
			UnityEngine.PlayerLoopRunner.RunFrames(100);
		}

		/// <summary>Boots to the home screen as the player's start script does, and opens the Arena page.</summary>
		private static void ArenaPage()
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
			UIManager.GetInstance()._Footer._underButtons[MyPageMenu.ARENA_INDEX].SendMessage("OnClick");
			UnityEngine.PlayerLoopRunner.RunFrames(300);
		}

		/// <summary>
		/// From home: the challenge menu's two-pick button and its entry open TwoPickUI; a class
		/// picked from the offered panels and fifteen card pairs fill the 30-card deck, and the
		/// screen stands ready for its battle.
		/// </summary>
		[Fact]
		public void TwoPick_FromHomeTheDraftPicksItsClassAndCardsIntoADeck()
		{
			ArenaPage();
			// The settings dialog's template, which the page only copies, stands out of view.
			Assert.Null(UnityEngine.GameObject.Find("_arenaConfigDialog"));
			Click("_challengeCardPanelButton");
			// The challenge menu shows without the convention panel's labels, hidden with their panel.
			Step(() => UnityEngine.GameObject.Find("_conventionCardPanel") == null);
			Assert.Null(UnityEngine.GameObject.Find("_conventionCardButtonTitle"));
			Click("MyPageTransitionButton2Pick/_button");
			int rupies = PlayerStaticData.UserRupyCount;
			Click("_rupyEntryButton");
			Click("button1");

			// The offered classes show once their images are loaded, under the screen's loading.
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.TwoPick) && TwoPickUI.GetInstance().Step == TwoPickUI.STEP.SCENE_CLASS_SEL && !UIManager.GetInstance().LoadingViewManager.IsOpenAny());
			// The entry took its fee.
			Assert.Equal(rupies - GameServer.Server.ARENA_ENTRY_RUPY, PlayerStaticData.UserRupyCount);
			int[] offered = Data.TwoPickEntry.candidateClassIds;
			for (int i = 0; i < offered.Length; i++)
			{
				Assert.NotEqual("", UnityEngine.GameObject.Find("ClassObjs" + i + "/labels0").GetComponent<UILabel>().text);
			}
			// The decide button is offered only once a class is picked, the battle button once the deck is drafted.
			Assert.Null(UnityEngine.GameObject.Find("DecideButton"));
			Assert.Null(UnityEngine.GameObject.Find("BattleBtnObj/buttons0"));
			Click("ClassObjs1");
			Click("DecideButton");
			Step(() => TwoPickUI.GetInstance().Step == TwoPickUI.STEP.SCENE_CARD_PICK && UnityEngine.GameObject.Find("_cardSelectPrefab(Clone)/_leftButton") != null);
			Assert.Equal(offered[1], TwoPickUI.GetInstance().selectClassId);
			// The offered sets show their cards, left set first.
			var offers = Data.TwoPickInfo.candidateCardInfo.candidateCards;
			var first = offers.Where(c => c.turn == offers.Min(m => m.turn)).OrderBy(c => c.id).First();
			Assert.Equal(first.cardId1.ToString(), UnityEngine.GameObject.Find("CardContainer0").transform.GetChild(0).name);
			Assert.Equal(first.cardId2.ToString(), UnityEngine.GameObject.Find("CardContainer1").transform.GetChild(0).name);
			// Each pick is a card plate with its cost (CardCreator), not its name alone.
			Assert.Equal(CardMaster.GetInstance().GetCardParameterFromId(first.cardId1).Cost.ToString(), UnityEngine.GameObject.Find("CardContainer0/" + first.cardId1 + "/_costLabel").GetComponent<UILabel>().text);
			// A tap on an offered card opens its detail; the detail's return leaves the draft to go on.
			Click("CardContainer1/" + first.cardId2);
			Assert.Equal(CardMaster.GetInstance().GetCardParameterFromId(first.cardId2).CardName, UnityEngine.GameObject.Find("CardDetailPrefab(Clone)/_nameValueLabel").GetComponent<UILabel>().text);
			Click("CardDetailPrefab(Clone)/ReturnButton");
			Assert.Null(UnityEngine.GameObject.Find("CardDetailPrefab(Clone)"));

			for (int pick = 0; pick < 15; pick++)
			{
				int held = Data.TwoPickInfo.deckInfo.cardIds.Length;
				Click("_cardSelectPrefab(Clone)/_leftButton");
				Step(() => Data.TwoPickInfo.deckInfo.cardIds.Length == held + 2);
			}
			Step(() => TwoPickUI.GetInstance().Step == TwoPickUI.STEP.SCENE_BATTLE_OK && UnityEngine.GameObject.Find("BattleBtnObj") != null);
			Assert.True(Data.TwoPickInfo.deckInfo.isSelectCompleted);
			Assert.Equal(30, Data.TwoPickInfo.deckInfo.cardIds.Length);
			Assert.Equal("30/30", UnityEngine.GameObject.Find("_pickCountLabel").GetComponent<UILabel>().text);
			// The last pick takes the arrows with its offer.
			Assert.Null(UnityEngine.GameObject.Find("_cardSelectPrefab(Clone)/_leftButton"));
			Assert.Null(UnityEngine.GameObject.Find("_cardSelectPrefab(Clone)/_rightButton"));
			Assert.Equal("Arena_0051", UnityEngine.GameObject.Find("BattleBtnObj/labels0").GetComponent<UILabel>().text);
			Assert.True(UnityEngine.GameObject.Find("BattleBtnObj/buttons0").GetComponent<UIButton>().isEnabled);
			// The deck view names the drafted deck's class.
			Click("DeckViewBtnObj/buttons0");
			Assert.Equal(GameMgr.GetIns().GetDataMgr().GetClanNameByKey(offered[1]), UnityEngine.GameObject.Find("_cardListPrefab(Clone)/_classNameLabel").GetComponent<UILabel>().text);
			// A plate's tap opens its card's detail; the detail's return leaves the deck view.
			string plate = UnityEngine.GameObject.Find("_cardListPrefab(Clone)/_scrollView/_cardRoot").transform.GetChild(0).name;
			Click("_cardRoot/" + plate);
			CardParameter card = CardMaster.GetInstance().GetCardParameterFromId(int.Parse(plate));
			Assert.Equal(card.CardName, UnityEngine.GameObject.Find("CardDetailPrefab(Clone)/_nameValueLabel").GetComponent<UILabel>().text);
			Assert.Equal(card.Atk.ToString(), UnityEngine.GameObject.Find("CardDetailPrefab(Clone)/UnitCardTextScrollView/UnitCardStatusObj/UnitCardAtkRight").GetComponent<UILabel>().text);
			Click("CardDetailPrefab(Clone)/ReturnButton");
			Assert.Null(UnityEngine.GameObject.Find("CardDetailPrefab(Clone)"));
			Assert.NotNull(UnityEngine.GameObject.Find("_cardListPrefab(Clone)/_scrollView/_cardRoot/" + plate));
		}

		/// <summary>
		/// From home: the challenge menu's sealed button and its entry open the sealed screen; a
		/// class chosen draws the run's cards and the pack opening shows them; its end opens the
		/// deck edit, where 40 of the drawn cards make the deck that is kept, and the sealed
		/// screen's battle button goes to matching.
		/// </summary>
		[Fact]
		public void Sealed_FromEntryThroughThePackOpeningAndTheDeckToMatching()
		{
			ArenaPage();
			Click("_challengeCardPanelButton");
			Click("MyPageTransitionButtonSealed/_button");
			Click("_rupyEntryButton");
			Click("button1");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Sealed) && UnityEngine.GameObject.Find("ClassButton2") != null);
			Click("ClassButton2");

			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.SealedCardPackOpen) && UnityEngine.GameObject.Find("_finishButton") != null && UnityEngine.GameObject.Find("Card0") != null);
			Assert.Equal(2, Data.ArenaData.SealedData.ClassId);
			int drawn = Data.ArenaData.SealedData.GachaCardList.Count;
			Assert.Equal(Data.ArenaData.SealedData.GachaCardList[0].card_id, UnityEngine.GameObject.Find("Card0").GetComponent<CharIdx>().GetCardId());
			// A turned card and a drawn card of the deck edit show their cost, as a card list's card does.
			string cost = CardMaster.GetInstance().GetCardParameterFromId(Data.ArenaData.SealedData.GachaCardList[0].card_id).Cost.ToString();
			Assert.Equal(cost, UnityEngine.GameObject.Find("Card0/_costLabel").GetComponent<UILabel>().text);
			Click("_finishButton");

			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.SealedDeckEdit) && UnityEngine.GameObject.Find("_poolGrid/Card0") != null);
			Assert.Equal(drawn, UnityEngine.GameObject.Find("_poolGrid").transform.childCount);
			Assert.Equal(cost, UnityEngine.GameObject.Find("_poolGrid/Card0/_costLabel").GetComponent<UILabel>().text);
			for (int i = 0; i < 40; i++)
			{
				UnityEngine.GameObject.Find("_poolGrid/Card0").SendMessage("OnClick");
			}
			Assert.Equal("40/40", UnityEngine.GameObject.Find("_deckCountLabel").GetComponent<UILabel>().text);
			Click("_saveButton");

			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Sealed) && UnityEngine.GameObject.Find("_battleButton") != null);
			Assert.Equal(40, Data.ArenaData.SealedData.DeckCardIds.Count);
			Click("_battleButton");
			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.RankMatch));
			Assert.Equal(DataMgr.BattleType.Sealed, GameMgr.GetIns().GetDataMgr().m_BattleType);
		}
	}
}
