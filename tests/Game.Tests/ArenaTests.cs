using System;
using System.IO;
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
			var watch = System.Diagnostics.Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < 30000)
			{
				UnityEngine.PlayerLoopRunner.Step();
			}
			Assert.True(done(), "timed out in " + UIManager.GetInstance()?.GetCurrentScene());
		}

		private static void Click(string path)
		{
			Step(() => UnityEngine.GameObject.Find(path) != null);
			UnityEngine.GameObject.Find(path).SendMessage("OnClick");
			UnityEngine.PlayerLoopRunner.RunFrames(100);
		}

		/// <summary>
		/// From home: the challenge menu's two-pick button and its entry open TwoPickUI; a class
		/// picked from the offered panels and fifteen card pairs fill the 30-card deck, and the
		/// screen stands ready for its battle.
		/// </summary>
		[Fact]
		public void TwoPick_FromHomeTheDraftPicksItsClassAndCardsIntoADeck()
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
			Click("_challengeCardPanelButton");
			Click("MyPageTransitionButton2Pick/_button");
			Click("_rupyEntryButton");
			Click("button1");

			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.TwoPick) && TwoPickUI.GetInstance().Step == TwoPickUI.STEP.SCENE_CLASS_SEL);
			int[] offered = Data.TwoPickEntry.candidateClassIds;
			for (int i = 0; i < offered.Length; i++)
			{
				Assert.NotEqual("", UnityEngine.GameObject.Find("ClassObjs" + i + "/labels0").GetComponent<UILabel>().text);
			}
			Click("ClassObjs1");
			Click("DecideButton");
			Step(() => TwoPickUI.GetInstance().Step == TwoPickUI.STEP.SCENE_CARD_PICK && UnityEngine.GameObject.Find("_cardSelectPrefab(Clone)/_leftButton") != null);
			Assert.Equal(offered[1], TwoPickUI.GetInstance().selectClassId);

			for (int pick = 0; pick < 15; pick++)
			{
				int held = Data.TwoPickInfo.deckInfo.cardIds.Length;
				Click("_cardSelectPrefab(Clone)/_leftButton");
				Step(() => Data.TwoPickInfo.deckInfo.cardIds.Length == held + 2);
			}
			Step(() => TwoPickUI.GetInstance().Step == TwoPickUI.STEP.SCENE_BATTLE_OK && UnityEngine.GameObject.Find("BattleBtnObj") != null);
			Assert.True(Data.TwoPickInfo.deckInfo.isSelectCompleted);
			Assert.Equal(30, Data.TwoPickInfo.deckInfo.cardIds.Length);
			Assert.Equal("Arena_0051", UnityEngine.GameObject.Find("BattleBtnObj/labels0").GetComponent<UILabel>().text);
		}
	}
}
