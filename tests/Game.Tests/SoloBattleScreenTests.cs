using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cute;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("PlayerPrefs")]
    public class SoloBattleScreenTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server { NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP };
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly string _oldRoot = Application.DataRoot;
        public SoloBattleScreenTests()
        {
            _server.Start(GameServer.Server.FreePort());
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            Application.DataRoot = Path.Combine(Path.GetTempPath(), "solo-" + Guid.NewGuid().ToString("N"));
            PlayerPrefs.Reload();
            string dir = AppContext.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            Resources.ResourcesRoot = Path.Combine(dir, "src", "Resources");
            PlayerLoopRunner.Reset();
        }

        public void Dispose()
        {
            BattleManagerBase.GetIns()?.DisposeBattleGameObj();
            PlayerLoopRunner.Reset();
            GameMgr.Destroy();
            Wizard.PlayerStaticData.UserName = "";
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            Application.DataRoot = _oldRoot;
            PlayerPrefs.Reload();
            Resources.ResourcesRoot = null;
            _server.Stop();
        }

        private static void Step(Func<bool> done, int steps = 30000)
        {
            for (int step = 0; !done() && step < steps; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out");
        }

        private static void Click(string path)
        {
            GameObject.Find(path).SendMessage("OnClick");
        }

        private static void Home()
        {
            // The background the home screen draws on (a screen of its own in the game).
            new GameObject("CommonBackGround").AddComponent<Wizard.CommonBackGround>();
            new GameObject("BootSystem").AddComponent<BootSystem>();
            Step(() => GameObject.Find("BtnTouchStart") != null);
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
        }

        /// <summary>
        /// The solo job in the player loop: after the start (title, sign-up, home), the Solo Play
        /// panel's practice battle button asks the server for the practice decks and opens the deck
        /// selection; a complete deck is chosen and confirmed, the class selection opens and the
        /// opponent's class is tapped; the practice start goes to the server and the battle scene
        /// opens (BattleUI, which makes the program's solo battle manager). The scene shows both
        /// sides' hands and leaders, the player ends each turn while the AI plays its side, and at
        /// the end the result screen shows the outcome.
        /// </summary>
        [Fact]
        public void SoloPlayPracticeOpensTheBattleScreenAndABattlePlaysToTheResult()
        {
            Home();
            // The home screen does not finish its setup in this build yet (its page cards), so the
            // screen-change lock the title took for it is let go as the finished setup would.
            if (!UIManager.GetInstance().GetView(UIManager.ViewScene.MyPage).GetComponent<MyPageMenu>().IsSetupComplete)
            {
                UIManager.GetInstance().Force_Decrement_LockCountChangeView();
            }
            // The home screen's Solo Play panel (a page of the home screen's prefab) and its
            // practice battle button.
            var soloPlay = new GameObject("SoloPlay").AddComponent<MyPageItemSoroPlay>();
            PlayerLoopRunner.Step();
            soloPlay.transform.Find("_practiceBattleButton").gameObject.SendMessage("OnClick");
            Step(() => UnityEngine.Object.FindObjectsOfType<Wizard.DeckUI>().Any(d => d.Deck != null && d.Deck.IsUsable()));
            Assert.Equal(DataMgr.BattleType.Practice, GameMgr.GetIns().GetDataMgr().m_BattleType);
            Wizard.DeckData deck = UnityEngine.Object.FindObjectsOfType<Wizard.DeckUI>().First(d => d.Deck != null && d.Deck.IsUsable()).Deck;
            UnityEngine.Object.FindObjectsOfType<Wizard.DeckUI>().First(d => d.Deck == deck).gameObject.SendMessage("OnClick");
            // The deck dialog's title (its format) stands in the deck list dialog, none left at the scene's root.
            Assert.NotNull(Assert.Single(UnityEngine.Object.FindObjectsOfType<Wizard.DeckSelectUIDialogTitle>(true)).GetComponentInParent<DialogBase>(true));
            Step(() => UIManager.GetInstance().NowOpenDialog != null && UIManager.GetInstance().NowOpenDialog.transform.Find("_titleLabel").GetComponent<UILabel>().text == "Dia_DeckSelect_001_Title");
            UIManager.GetInstance().NowOpenDialog.transform.Find("button1").gameObject.SendMessage("OnClick");
            Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.ClassSelectionPage) && GameObject.Find("ClassButton2") != null);
            Click("ClassButton2");

            Step(() => UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Battle));
            Step(() => BattleManagerBase.GetIns() != null && BattleManagerBase.GetIns().SBattleLoad != null && BattleManagerBase.GetIns().SBattleLoad.isLoadEnd);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Wizard.DeckSelectUIDialogTitle>(true));
            var mgr = BattleManagerBase.GetIns();
            Assert.IsType<SingleBattleMgr>(mgr);
            Assert.NotNull(mgr.EnemyAI);
            Assert.Equal(deck.GetDeckClassID(), (int)mgr.BattlePlayer.Class.Clan);
            Assert.Equal(Wizard.Battle.Card.CardBasePrm.ClanType.ROYAL, mgr.BattleEnemy.Class.Clan);
            Assert.All(mgr.BattlePlayer.HandCardList, c => Assert.Same(mgr.BattlePlayer.BattleView.HandDeck.transform, c.BattleCardView.Transform.parent));
            // The AI's dealt hand shows no attack and life (only the player's hand does).
            Assert.All(mgr.BattleEnemy.HandCardList, c => Assert.Equal("/", c.BattleCardView.CardTemplate.AtkLabelTemp.text + "/" + c.BattleCardView.CardTemplate.LifeLabelTemp.text));
            Assert.Equal(20, mgr.BattleEnemy.Class.Life);
            // The card detail sits in the battle sub UI: its keyword presses go to the battle's one button control.
            Assert.Same(mgr.BattleUIContainer.ButtonControl, Assert.Single(UnityEngine.Object.FindObjectsOfType<BattleButtonControl>(true)));

            // The mulligan's decide button keeps the first hand; then the player's turn-end button
            // ends each turn while the AI plays.
            Step(() => mgr.GetCurrentPhase() is Wizard.Battle.Phase.MulliganPhase);
            PlayerLoopRunner.Step();
            // A card given back at the mulligan leaves the hand's view; the deck count shows the deck.
            var back = mgr.BattlePlayer.HandCardList[0];
            mgr.MulliganSwapCards.Add(back);
            GameObject decide = mgr.BattleUIContainer.transform.Find("MulliganDecideButton").gameObject;
            decide.SendMessage("OnClick");
            Step(() => mgr.IsMulliganEnd && mgr.VfxMgr.IsEnd);
            // (unless the first turn's draw, which may come first, brought it back among the hand's newest cards: two for the second player)
            Assert.True(back.Place == Wizard.Battle.Card.BattleCardBase.CardPlace.Deck || mgr.BattlePlayer.HandCardList.Skip(mgr.BattlePlayer.HandCardList.Count - (mgr.BattlePlayer.IsFirst ? 1 : 2)).Contains(back));
            Assert.Equal(back.Place != Wizard.Battle.Card.BattleCardBase.CardPlace.Deck, back.BattleCardView.GameObject.activeInHierarchy);
            // The cards the AI gave back left the enemy's hand view too: no card in a deck shows.
            Assert.All(mgr.BattlePlayer.DeckCardList.Concat(mgr.BattleEnemy.DeckCardList), c => Assert.False(c.BattleCardView.GameObject.activeSelf));
            Assert.False(decide.activeSelf);
            // The battle menu names the leader's class (the battle has no chaos class); its back button closes it.
            mgr.BattleUIContainer.ButtonControl.OnPressMenuBtn();
            PlayerLoopRunner.RunFrames(3);
            Transform menu = UnityEngine.Object.FindObjectOfType<BattleMenuMgr>().transform;
            Assert.Equal(GameMgr.GetIns().GetDataMgr().GetClanNameByKey(deck.GetDeckClassID()), menu.Find("_classInfoP/ClassNameLabel").GetComponent<UILabel>().text);
            menu.Find("_defaultMenuRoot/_backButton").SendMessage("OnClick");
            PlayerLoopRunner.RunFrames(3);
            Assert.Equal(mgr.BattlePlayer.DeckCardList.Count.ToString(), mgr.BattlePlayer.BattleView.StatusParentPanel.transform.Find("DeckLabel").GetComponent<UILabel>().text);
            // The battle's music plays on: the field's track (a field given no music of its own has the
            // battle's, which the battle screen starts), not the title's or the home's.
            Assert.True(GameMgr.GetIns().GetSoundMgr().IsPlayBGM(Bgm.BGM_TYPE.BATTLE));
            Assert.Contains(Enumerable.Range(0, Toolbox.AudioManager.GetBgmMaxCount()), i => Toolbox.AudioManager.IsPlayBgm(i) && Toolbox.AudioManager.GetBgmSource(i).cueName == Toolbox.AudioManager.bgmName);
            GameObject turnEnd = mgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.GetTurnEndButton();
            // The leader's fall shakes the field (its particle from the field scene): nothing throws.
            string thrown = null;
            Application.LogCallback log = (text, trace, type) => thrown ??= type == LogType.Exception ? text : null;
            Application.logMessageReceived += log;
            Step(() =>
            {
                if (mgr.BattlePlayer.IsSelfTurn && mgr.VfxMgr.IsEnd)
                {
                    turnEnd.SendMessage("OnClick");
                }
                return mgr.IsBattleEnd;
            }, 120000);
            Assert.Equal(BattleManagerBase.BATTLE_RESULT_TYPE.LOSE, mgr.BattleResult);
            Assert.True(mgr.BattlePlayer.Class.Life <= 0);

            var result = UnityEngine.Object.FindObjectsOfType<BattleResultUIController>(true).Single();
            bool finished = false;
            result.OnResultFinish += () => finished = true;
            Step(() => result.IsResultOn);
            Step(() => result.transform.Find("ButtonGrid").gameObject.activeInHierarchy);
            // The practice result's animation plays to its end with the losing title.
            Step(() => finished);
            Application.logMessageReceived -= log;
            Assert.Null(thrown);
            // The AI's followers in play show their attack and life (they came face down from its hand, some evolved).
            Assert.All(mgr.BattleEnemy.InPlayCards.Where(c => c.IsUnit), c => Assert.Equal(c.Atk + "/" + c.Life,
                c.BattleCardView.GameObject.GetComponent<CardTemplate>().AtkLabelTemp.text + "/" + c.BattleCardView.GameObject.GetComponent<CardTemplate>().LifeLabelTemp.text));
            Assert.True(result.TitleLose.gameObject.activeSelf);
            Assert.False(result.TitleWin.gameObject.activeSelf);
            Assert.False(result.TitleDraw.gameObject.activeSelf);
            Assert.Equal(0f, result.TitleMatch.alpha);
            Assert.True(result.gameObject.activeInHierarchy);
            Assert.True(UIManager.GetInstance().IsCurrentScene(UIManager.ViewScene.Battle));
            // No mission dialog stands on the result before its button makes one.
            Assert.Null(result._missionDialog);
            Assert.Empty(result.GetComponentsInChildren<DialogBase>(true));
            // The result's mission button lists the player's missions (mission/info) in its dialog; its close button closes it.
            result.MissionBtnObj.gameObject.SendMessage("OnClick");
            Step(() => result._missionDialog != null && result._missionDialog.GetComponentsInChildren<AchievementWindowBase>().Length == GameServer.Server.MISSIONS.Length);
            Assert.Equal("Mission_0003", result._missionDialog.transform.Find("_titleLabel").GetComponent<UILabel>().text);
            result._missionDialog.transform.Find("_closeButton").SendMessage("OnClick");
            Step(() => GameObject.Find("m_MissionBase(Clone)") == null);
            // Closed, the list is gone: Update reads no dialog's keys.
            Assert.True(result._missionDialog == null);
            Assert.Empty(result.GetComponentsInChildren<DialogBase>(true));
            Assert.True(result.MissionBtnObj.gameObject.activeInHierarchy);
        }
    }
}
