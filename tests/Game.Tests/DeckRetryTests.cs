using System;
using System.IO;
using System.Linq;
using Wizard;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The free match's deck choice in the player loop against the server stand-in on loopback:
	/// an incomplete deck's warning goes to the deck editor with that deck and the battle retry set.
	/// </summary>
	[Collection("PlayerPrefs")]
	public class DeckRetryTests : IDisposable
	{
		private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
		private readonly string _oldUrl = Environment.GetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL);
		private readonly string _oldRoot = UnityEngine.Application.DataRoot;

		public DeckRetryTests()
		{
			_server.Start(GameServer.Server.FreePort());
			Environment.SetEnvironmentVariable(Cute.CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
			UnityEngine.Application.DataRoot = Path.Combine(Path.GetTempPath(), "deckretry-" + Guid.NewGuid().ToString("N"));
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

		private static string DialogTitle()
		{
			return UIManager.GetInstance().NowOpenDialog?.transform.Find("_titleLabel").GetComponent<UILabel>().text;
		}

		/// <summary>
		/// A new user at home picks a default deck of too few cards for a rotation free match: the
		/// warning (Dia_DeckSelect_002_Title)'s button1 opens the deck editor on that deck, marked as
		/// a battle retry (FreeAndRankMatchDeckSelectConfirmDialog's OnChange on the editor).
		/// </summary>
		[Fact]
		public void AnIncompleteDecksWarningOpensTheEditorOnItAsABattleRetry()
		{
			var edit = OpenTheEditorFromTheWarning(out DeckData deck);
			Assert.True(edit.IsBattleRetry);
			Assert.Equal(deck.GetDeckID(), edit.Bundle.Deck.GetDeckID());
			Assert.Equal(deck.GetCardIdList(), edit.Bundle.Deck.GetCardIdList());
		}

		/// <summary>
		/// The incomplete deck's editor, cards added up to forty and the deck saved: the save goes
		/// back to the free match's deck choice (Battle_0005), which offers the deck with its forty
		/// cards, not to the deck list.
		/// </summary>
		[Fact]
		public void AnIncompleteDeckSavedFromItsWarningLeadsBackToTheFreeMatchsDeckChoice()
		{
			var edit = OpenTheEditorFromTheWarning(out DeckData deck);
			Step(() => UnityEngine.GameObject.Find("_parentPagingObj")?.transform.childCount > 0);
			UnityEngine.Transform plates = UnityEngine.GameObject.Find("_parentPagingObj").transform;
			for (int i = 0; edit.Bundle.TotalCardNum < 40 && i < 200; i++)
			{
				plates.GetChild(i % plates.childCount).gameObject.SendMessage("OnClick");
			}
			Assert.Equal(40, edit.Bundle.TotalCardNum);
			Click("_saveButton");

			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.MyPage) && DialogTitle() == "Battle_0005"
				&& UIManager.GetInstance().NowOpenDialog.GetComponentsInChildren<DeckUI>().Any(d => d.Deck?.GetDeckID() == deck.GetDeckID() && d.Deck.GetCardIdList().Count == 40));
		}

		/// <summary>A new user at home, the rotation free match's deck choice, an incomplete deck's warning and its button1.</summary>
		private static Wizard.DeckCardEdit.DeckCardEditUI OpenTheEditorFromTheWarning(out DeckData deck)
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
				string title = DialogTitle();
				if (title == "Title_0001")
				{
					dialog.InputAreaObjs.GetComponent<UIInput>().value = "Taro";
				}
				dialog.transform.Find(title == "Account_0082" ? "button2" : "button1").gameObject.SendMessage("OnClick");
				Step(() => dialog == null || !dialog.IsOpen());
			}
			Step(() => MyPageMenu.Instance != null && MyPageMenu.Instance.IsSetupComplete);
			UIManager.GetInstance()._Footer._underButtons[MyPageMenu.BATTLE_INDEX].SendMessage("OnClick");
			UnityEngine.PlayerLoopRunner.RunFrames(300);
			// The free match's format buttons show with their root only, once the free match opens.
			Assert.Null(UnityEngine.GameObject.Find("_rotationButtonFreeMatch"));
			Click("_freeMatchButton");
			Click("_rotationButtonFreeMatch");
			Func<DeckUI> incomplete = () => UnityEngine.Object.FindObjectsOfType<DeckUI>().FirstOrDefault(d => d.Deck != null && d.Deck.Format == Format.Rotation && !d.Deck.IsNoCard() && d.Deck.GetCardIdList().Count < 40);
			Step(() => incomplete() != null);
			deck = incomplete().Deck;
			incomplete().gameObject.SendMessage("OnClick");
			Step(() => DialogTitle() == "Dia_DeckSelect_002_Title");
			UIManager.GetInstance().NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");

			Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.DeckCardEdit) && UIManager.GetInstance().NowOpenDialog == null);
			return (Wizard.DeckCardEdit.DeckCardEditUI)UIManager.GetInstance().GetUiBaseOfCurrentScene();
		}
	}
}
