using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Cute;
using LitJson;
using UnityEngine;
using Wizard;
using Wizard.Scenario2.Player;
using Wizard.Story.ChapterSelection.SelectionProcessing.Main;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The story job: a chapter started from the chapter selection plays its scenario in the player
    /// loop to its end processing; and the pieces it rests on: the chapters of the story info
    /// answer, the scenario player's state machines and timers, and the scenario text's markup.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class StoryTests
    {
        /// <summary>
        /// Advances the player's timers each frame with the frame time, as the player's Update does.
        /// </summary>
        private class TimerDriver : MonoBehaviour
        {
            public TimerManager Timers = new TimerManager();

            private void Update()
            {
                Timers.ManualUpdate(Time.deltaTime);
            }
        }

        private static StateMachine<ExecutionStateType, ExecutionTriggerType> CreateLastLineMachine()
        {
            // The tail of the player's execution states: the last line types out, reverberates,
            // waits for a click and ends.
            var states = new[]
            {
                new State<ExecutionStateType, ExecutionTriggerType>(ExecutionStateType.AllCommandsEnd,
                    Transition.Create(ExecutionTriggerType.TypewriterStart, ExecutionStateType.LastTypewriterEndWait)),
                new State<ExecutionStateType, ExecutionTriggerType>(ExecutionStateType.LastTypewriterEndWait,
                    Transition.Create(ExecutionTriggerType.TypewriterEnd, ExecutionStateType.ReverberationEndWait)),
                new State<ExecutionStateType, ExecutionTriggerType>(ExecutionStateType.ReverberationEndWait,
                    Transition.Create(ExecutionTriggerType.ReverberationEnd, ExecutionStateType.LastClickWait)),
                new State<ExecutionStateType, ExecutionTriggerType>(ExecutionStateType.LastClickWait,
                    Transition.Create(ExecutionTriggerType.Click, ExecutionStateType.AllEnd)),
                new State<ExecutionStateType, ExecutionTriggerType>(ExecutionStateType.AllEnd),
            };
            return StateMachine.Create(states, ExecutionStateType.AllCommandsEnd);
        }

        [Fact]
        public void LastLine_TypesOut_Reverberates_ThenAClickEndsTheScenario_InThePlayerLoop()
        {
            var machine = CreateLastLineMachine();
            var driver = new GameObject("player").AddComponent<TimerDriver>();
            var ended = false;
            machine.GetState(ExecutionStateType.ReverberationEndWait).OnEnter += () =>
                driver.Timers.AddTimer(1.8f, () => machine.SetTrigger(ExecutionTriggerType.ReverberationEnd));
            machine.GetState(ExecutionStateType.AllEnd).OnEnter += () => ended = true;

            machine.SetTrigger(ExecutionTriggerType.TypewriterStart);
            // A click while the text types has no route and is ignored.
            Assert.False(machine.SetTrigger(ExecutionTriggerType.Click));
            machine.SetTrigger(ExecutionTriggerType.TypewriterEnd);
            Assert.Equal(ExecutionStateType.ReverberationEndWait, machine.CurrentStateType);

            PlayerLoopRunner.RunFrames(30);
            Assert.Equal(ExecutionStateType.ReverberationEndWait, machine.CurrentStateType);
            Assert.True(PlayerLoopRunner.RunUntil(() => machine.CurrentStateType == ExecutionStateType.LastClickWait, 60));

            machine.SetTrigger(ExecutionTriggerType.Click);
            Assert.True(ended);
            UnityEngine.Object.DestroyImmediate(driver.gameObject);
        }

        internal static bool RunFramesUntil(Func<bool> done)
        {
            for (int step = 0; !done() && step < 15000; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            return done();
        }

        private static IEnumerator Then(IEnumerator routine, Action then)
        {
            yield return routine;
            then();
        }

        // Clicks the object at the path (its end) every half second of frames until done.
        private static bool ClickUntil(string path, Func<bool> done)
        {
            int frames = 0;
            return RunFramesUntil(() =>
            {
                if (frames++ % 15 == 0)
                {
                    Transform target = UnityEngine.Object.FindObjectsOfType<Transform>()
                        .FirstOrDefault(t => t.gameObject.activeInHierarchy && ("/" + PathOf(t)).EndsWith("/" + path));
                    if (target != null)
                        target.gameObject.SendMessage("OnClick");
                }
                return done();
            });
        }

        private static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        private static string LabelText(string name)
        {
            UILabel label = UnityEngine.Object.FindObjectsOfType<UILabel>().FirstOrDefault(x => x.gameObject.activeInHierarchy && ("/" + PathOf(x.transform)).EndsWith("/" + name));
            return label == null ? null : label.text;
        }

        /// <summary>
        /// The program boots and signs in with the server stand-in; the story opens on its world
        /// selection (as the home screen's story card opens it), a click on the world and one on
        /// section 1 open the section's chapter selection with the chapters the server gives; then
        /// the story runs.
        /// </summary>
        internal static void InChapterSelection(Action<UIManager, Wizard.Story.SelectedStoryInfo> story)
        {
            var server = new GameServer.Server();
            string oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
            string oldResources = Resources.ResourcesRoot;
            string oldRoot = Application.DataRoot;
            try
            {
                server.Start(GameServer.Server.FreePort());
                Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, server.BaseUrl);
                PlayerLoopRunner.Reset();
                Application.DataRoot = Path.Combine(Path.GetTempPath(), "story-" + Guid.NewGuid().ToString("N"));
                PlayerPrefs.Reload();
                string dir = AppContext.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "src", "Resources")))
                    dir = Path.GetDirectoryName(dir);
                Resources.ResourcesRoot = Path.Combine(dir, "src", "Resources");

                var boot = new GameObject("BootSystem").AddComponent<BootSystem>();
                Assert.True(RunFramesUntil(() => boot.IsBootFinished));
                if (Toolbox.NetworkManager._certification == null)
                    Toolbox.NetworkManager.Certification();
                Certification certification = Toolbox.NetworkManager._certification;
                Toolbox.NetworkManager.StartCoroutine(certification.Login());
                Assert.True(RunFramesUntil(() => certification.IsLoginDone));
                // The start's loading after login (SetUp) is behind the player.
                Global.IS_LOAD_ALLDONE = true;

                UIManager ui = UIManager.GetInstance();
                var info = new Wizard.Story.SelectedStoryInfo(Wizard.Story.StoryEntranceType.AllStory);
                Data.SelectedStoryInfo = info;
                Data.StoryInfo.ChapterDataList = null;
                ui.ChangeViewScene(UIManager.ViewScene.StorySelectionWorld);
                Assert.True(ClickUntil("world_1/_button", () => GameObject.Find("section_1") != null));
                Assert.True(ClickUntil("section_1/_button", () => ui.GetCurrentScene() == UIManager.ViewScene.StoryChapterSelectionFlowChart));
                Assert.Equal(1, info.SectionId);
                Assert.True(RunFramesUntil(() => LabelText("_chapterTitleLabel") == "The Journey Begins"));
                story(ui, info);
            }
            finally
            {
                BattleManagerBase.GetIns()?.DisposeBattleGameObj();
                PlayerLoopRunner.Reset();
                Toolbox.Clear();
                ToolboxGame.Clear();
                GameMgr.Destroy();
                Data.SelectedStoryInfo = null;
                Global.IS_LOAD_ALLDONE = false;
                Resources.ResourcesRoot = oldResources;
                Application.DataRoot = oldRoot;
                PlayerPrefs.Reload();
                Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, oldUrl);
                server.Stop();
            }
        }

        // Clicks the scenario's reading area on until the scenario screen is left.
        private static void ReadToTheEnd(UIManager ui)
        {
            GameObject reading = UnityEngine.Object.FindObjectsOfType<Transform>().First(x => x.name == "_readingCollider").gameObject;
            int frames = 0;
            RunFramesUntil(() =>
            {
                if (frames++ % 30 == 0 && reading != null)
                    reading.SendMessage("OnClick");
                return ui.GetCurrentScene() != UIManager.ViewScene.Scenario2;
            });
        }

        /// <summary>
        /// In the chapter selection, a click on chapter 1 (no battle) opens its summary dialog,
        /// whose first button starts it: the server is told, UIManager opens the scenario screen
        /// and its player plays the shipped scenario (Resources/Story, Storylang): each message
        /// shows in the message window's labels, a click on the reading area moves on, and after
        /// the last line the end processing reports the chapter cleared and goes back to the
        /// chapter selection.
        /// </summary>
        [Fact]
        public void Story_OpensToAChapter_WhoseScenarioPlaysToItsEndProcessing()
        {
            InChapterSelection((ui, info) =>
            {
                Assert.False(Data.StoryInfo.ChapterDataList.First(x => x.ChapterId == "1").IsDoBattle);
                Assert.Equal("Chapter1", LabelText("Chapter 1/_focusedParts/_chapterNumberLabel"));
                Assert.True(ClickUntil("Chapter 1/_focusedParts/_collider", () => LabelText("DialogPrefab(Clone)/_titleLabel") == "Story_0028"));
                Assert.True(ClickUntil("button1", () => ui.GetCurrentScene() == UIManager.ViewScene.Scenario2));

                Assert.True(RunFramesUntil(() => LabelText("_messageLabel") == "The wind carried the first cards across the plain."));
                Assert.Equal("", LabelText("_nameLabel"));
                GameObject reading = UnityEngine.Object.FindObjectsOfType<Transform>().First(x => x.name == "_readingCollider").gameObject;
                reading.SendMessage("OnClick");
                Assert.True(RunFramesUntil(() => LabelText("_messageLabel") == "So this is where the journey starts."));
                Assert.Equal("Arisa", LabelText("_nameLabel"));
                Assert.Equal(UIManager.ViewScene.Scenario2, ui.GetCurrentScene());
                // The character command has made her, once her prefab had loaded.
                Assert.NotNull(GameObject.Find("_characterManager/c001/pf_arisa"));

                // The log lists the lines read; closed, the scenario goes on.
                Assert.True(ClickUntil("_logButton", () => LabelText("_plateOriginal001/_messageLogParts/_messageLabel") == "So this is where the journey starts."));
                Assert.Equal("The wind carried the first cards across the plain.", LabelText("_plateOriginal000/_voicelessNarrationLogParts/_narrationLabel"));
                Assert.True(ClickUntil("DialogPrefab(Clone)/_closeButton", () => GameObject.Find("_dialogContentPrefab") == null));

                // The last line waits for its reverberation before a click ends the scenario; the
                // chapter's first clear shows its reward, whose OK goes back to the chapters.
                Assert.True(ClickUntil("_readingCollider", () => LabelText("DialogPrefab(Clone)/_titleLabel") == "Story_0029"));
                Assert.True(ClickUntil("DialogPrefab(Clone)/button1", () => ui.GetCurrentScene() != UIManager.ViewScene.Scenario2));
                Assert.Equal(UIManager.ViewScene.StoryChapterSelectionFlowChart, ui.GetCurrentScene());
                Assert.True(RunFramesUntil(() => Data.StoryInfo.ChapterDataList.Any(x => x.ChapterId == "1" && x.IsCleared)));
            });
        }

        /// <summary>
        /// A scenario player opened at a line (its start text id) begins there: made for chapter 1's
        /// scenario at its second line, as the scenario screen makes its player, it shows that line
        /// first.
        /// </summary>
        [Fact]
        public void ScenarioPlayerOpenedAtALine_BeginsThere()
        {
            InChapterSelection((ui, info) =>
            {
                Assert.True(ClickUntil("Chapter 1/_focusedParts/_collider", () => LabelText("DialogPrefab(Clone)/_titleLabel") == "Story_0028"));
                Assert.True(ClickUntil("button1", () => ui.GetCurrentScene() == UIManager.ViewScene.Scenario2));
                Assert.True(RunFramesUntil(() => LabelText("_messageLabel") == "The wind carried the first cards across the plain."));
                var scenario = UnityEngine.Object.FindObjectOfType<Wizard.Scenario2.Scenario>();
                var type = typeof(Wizard.Scenario2.Scenario);
                var field = BindingFlags.NonPublic | BindingFlags.Instance;
                var resources = (Wizard.Scenario2.Resource.ResourceManager)type.GetField("_resourceManager", field).GetValue(scenario);
                // Torn down as the screen's reset does, then made anew at the line.
                UnityEngine.Object.DestroyImmediate(scenario.Player.gameObject);
                resources.UnloadAll();
                Wizard.Scenario2.Player.Player player = null;
                scenario.StartCoroutine((IEnumerator)type.GetMethod("CreatePlayerCoroutine", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[]
                {
                    scenario.gameObject, type.GetField("_playerPrefab", field).GetValue(scenario), resources,
                    type.GetField("_scenarioInfo", field).GetValue(scenario), "t002", null, (Action<Wizard.Scenario2.Player.Player>)(p => player = p),
                }));
                Assert.True(RunFramesUntil(() => player != null));
                player.Play();
                Assert.True(RunFramesUntil(() => !string.IsNullOrEmpty(LabelText("_messageLabel"))));
                Assert.Equal("So this is where the journey starts.", LabelText("_messageLabel"));
            });
        }

        /// <summary>
        /// A first load of every command (as for a player opened at a line) with the background
        /// load started while it runs loads each command's resources once.
        /// </summary>
        [Fact]
        public void ScenarioFirstLoadOfEveryCommand_WithTheBackgroundLoadStartedMeanwhile_LoadsOnce()
        {
            InChapterSelection((ui, info) =>
            {
                Assert.True(ClickUntil("Chapter 1/_focusedParts/_collider", () => LabelText("DialogPrefab(Clone)/_titleLabel") == "Story_0028"));
                Assert.True(ClickUntil("button1", () => ui.GetCurrentScene() == UIManager.ViewScene.Scenario2));
                Assert.True(RunFramesUntil(() => LabelText("_messageLabel") == "The wind carried the first cards across the plain."));
                var scenario = UnityEngine.Object.FindObjectOfType<Wizard.Scenario2.Scenario>();
                var field = BindingFlags.NonPublic | BindingFlags.Instance;
                var commands = (CommandManager)typeof(Wizard.Scenario2.Player.Player).GetField("_commandManager", field).GetValue(scenario.Player);
                var resources = scenario.gameObject.AddComponent<Wizard.Scenario2.Resource.ResourceManager>();
                var loads = scenario.gameObject.AddComponent<LoadManager>();
                loads.Init(resources, commands);

                var loaded = false;
                loads.StartCoroutine(loads.FirstLoadCoroutine(true, null, result => loaded = true));
                loads.StartLoad();
                Assert.True(RunFramesUntil(() => loaded));
                PlayerLoopRunner.RunFrames(10);
                var handles = (IList)typeof(Wizard.Scenario2.Resource.ResourceManager).GetField("_loadedHandles", field).GetValue(resources);
                Assert.Equal(commands.Commands.Sum(x => x.ResourceHandles.Count), handles.Count);
            });
        }

        /// <summary>
        /// Chapter 1 cleared, the chapters come back with chapter 2 focused at the centre and chapter 1
        /// below it; a finger on chapter 1 dragged up to the centre focuses it (the view's centerer),
        /// and its focused collider plays it again.
        /// </summary>
        [Fact]
        public void ClearedChapter_BroughtToTheCentreByADrag_PlaysAgain()
        {
            InChapterSelection((ui, info) =>
            {
                Assert.True(ClickUntil("Chapter 1/_focusedParts/_collider", () => LabelText("DialogPrefab(Clone)/_titleLabel") == "Story_0028"));
                Assert.True(ClickUntil("button1", () => ui.GetCurrentScene() == UIManager.ViewScene.Scenario2));
                Assert.True(ClickUntil("_readingCollider", () => LabelText("DialogPrefab(Clone)/_titleLabel") == "Story_0029"));
                Assert.True(ClickUntil("DialogPrefab(Clone)/button1", () => ui.GetCurrentScene() != UIManager.ViewScene.Scenario2));

                Func<string, Transform> chapter = id => UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "Chapter " + id && t.GetComponents<Wizard.Story.ChapterSelection.FlowChart.ChapterObject>().Length > 0);
                Func<string, string, bool> shows = (id, parts) => chapter(id) != null && chapter(id).Find(parts).gameObject.activeInHierarchy;
                Assert.True(RunFramesUntil(() => shows("2", "_focusedParts") && shows("1", "_notFocusedParts/_collider")));
                PlayerLoopRunner.RunFrames(60);
                // How far a chapter stands below the view's centre, in the view's units (a drag's pixels).
                Transform view = chapter("2").GetComponentInParent<UIScrollView>().transform;
                Func<string, float> below = id =>
                {
                    Vector3[] corners = view.GetComponent<UIPanel>().worldCorners;
                    return view.InverseTransformPoint((corners[0] + corners[2]) * 0.5f).y - view.InverseTransformPoint(chapter(id).position).y;
                };
                Assert.Equal(0f, below("2"), 1);
                Assert.True(below("1") > 0f);

                ShopScreenTests.DragUp(chapter("1").Find("_notFocusedParts/_collider").gameObject, below("1"));
                Assert.True(RunFramesUntil(() => shows("1", "_focusedParts") && !shows("2", "_focusedParts") && Mathf.Abs(below("1")) < 1f));
                Assert.True(ClickUntil("Chapter 1/_focusedParts/_collider", () => LabelText("DialogPrefab(Clone)/_titleLabel") == "Story_0028"));
                Assert.True(ClickUntil("button1", () => ui.GetCurrentScene() == UIManager.ViewScene.Scenario2));
                Assert.True(RunFramesUntil(() => LabelText("_messageLabel") == "The wind carried the first cards across the plain."));
            });
        }

        /// <summary>
        /// A branch chapter with no chapter after it to rejoin at (chapter 2, the section's last):
        /// the chapters show while it is closed, and again once chapter 1 is cleared and opens it.
        /// </summary>
        [Fact]
        public void BranchChapterAtTheEnd_ShowsClosedAndOpen()
        {
            var flags = (Dictionary<int, string>)GameServer.Server.ChapterFlags;
            flags[10002] = "{\"is_branch\":true,\"selection_display_position\":\"1\"}";
            try
            {
                InChapterSelection((ui, info) =>
                {
                    Assert.True(ClickUntil("Chapter 1/_focusedParts/_collider", () => LabelText("DialogPrefab(Clone)/_titleLabel") == "Story_0028"));
                    Assert.True(ClickUntil("button1", () => ui.GetCurrentScene() == UIManager.ViewScene.Scenario2));
                    Assert.True(ClickUntil("_readingCollider", () => LabelText("DialogPrefab(Clone)/_titleLabel") == "Story_0029"));
                    Assert.True(ClickUntil("DialogPrefab(Clone)/button1", () => ui.GetCurrentScene() != UIManager.ViewScene.Scenario2));
                    Func<string, Transform> chapter = id => UnityEngine.Object.FindObjectsOfType<Wizard.Story.ChapterSelection.FlowChart.ChapterObject>().FirstOrDefault(x => x.name == "Chapter " + id)?.transform;
                    Assert.True(RunFramesUntil(() => chapter("2") != null && chapter("2").Find("_focusedParts").gameObject.activeInHierarchy));
                    PlayerLoopRunner.RunFrames(60);
                    // The rows are laid out: chapter 2 stands above chapter 1.
                    Assert.True(chapter("1").position.y < chapter("2").position.y);
                });
            }
            finally
            {
                flags.Remove(10002);
            }
        }

        /// <summary>
        /// Back from the chapters opens the world selection anew on the section list; back again
        /// shows the one world panel, and back from there goes home.
        /// </summary>
        [Fact]
        public void BackFromTheChapters_GoesToTheSectionsTheWorldsAndHome()
        {
            InChapterSelection((ui, info) =>
            {
                Assert.True(ClickUntil("StoryChapterSelectionFlowChart/TopBar/BackButton", () => GameObject.Find("section_1") != null));
                Assert.Equal(UIManager.ViewScene.StorySelectionWorld, ui.GetCurrentScene());
                // The top bar takes the section list's back on the next frame.
                PlayerLoopRunner.RunFrames(30);
                Assert.True(ClickUntil("StorySelectionWorld/TopBar/BackButton", () => GameObject.Find("section_1") == null));
                Assert.Equal(UIManager.ViewScene.StorySelectionWorld, ui.GetCurrentScene());
                Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "world_1");
                Assert.True(ClickUntil("StorySelectionWorld/TopBar/BackButton", () => ui.GetCurrentScene() == UIManager.ViewScene.MyPage));
            });
        }

        /// <summary>
        /// A section tapped twice (two clicks in one frame) opens its chapters once.
        /// </summary>
        [Fact]
        public void SectionTappedTwice_OpensItsChaptersOnce()
        {
            InChapterSelection((ui, info) =>
            {
                Assert.True(ClickUntil("StoryChapterSelectionFlowChart/TopBar/BackButton", () => GameObject.Find("section_1") != null));
                Assert.True(RunFramesUntil(() => GameObject.Find("section_1").GetComponentInChildren<UIButton>().isEnabled));
                GameObject button = GameObject.Find("section_1").GetComponentInChildren<UIButton>().gameObject;
                button.SendMessage("OnClick");
                button.SendMessage("OnClick");
                Assert.True(RunFramesUntil(() => LabelText("_chapterTitleLabel") == "The Journey Begins"));
                PlayerLoopRunner.RunFrames(120);
                Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "Chapter 1" && t.parent.name == "_grid");
            });
        }

        /// <summary>
        /// Chapter 2 has a battle (the server's answer): started with the Forest deck of the
        /// story's deck list, its first half plays, and its end processing opens the battle screen
        /// with a solo battle against the story AI's deck (Resources/ai).
        /// </summary>
        [Fact]
        public void ChapterWithABattle_EndProcessingOpensTheStoryBattle()
        {
            InChapterSelection(OpenChapter2Battle);
        }

        internal static void OpenChapter2Battle(UIManager ui, Wizard.Story.SelectedStoryInfo info)
        {
            StoryChapterData chapter = Data.StoryInfo.ChapterDataList.First(x => x.ChapterId == "2");
            Assert.True(chapter.IsDoBattle);
            var deckList = new StoryDeckListTask(info, chapter.StoryId);
            Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(deckList));
            Assert.True(RunFramesUntil(() => deckList.IsResultSuccess));
            var view = UnityEngine.Object.FindObjectOfType<Wizard.Story.ChapterSelection.FlowChart.ChapterSelectionView>();
            var param = new Parameter(view, null, null, info, chapter, 1, new string[0]);
            param.IsPlayVoice = false;
            param.DeckData = deckList.DeckGroupListData.GetDeckListByAttribute(DeckAttributeType.DefaultDeck, Format.All).First(d => d.GetDeckClassID() == 1);
            param.ChapterCharaData = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(chapter.FindBattleSettingDataByDeckClassId(1).PlayerCharaId);
            new StoryStarter().Execute(param);

            Assert.True(RunFramesUntil(() => LabelText("_messageLabel") == "A knight of the royal guard stood before the gate."));
            ReadToTheEnd(ui);
            Assert.Equal(UIManager.ViewScene.Battle, ui.GetCurrentScene());
            Assert.True(RunFramesUntil(() => BattleManagerBase.GetIns() != null));
            Assert.IsType<SingleBattleMgr>(BattleManagerBase.GetIns());
            DataMgr data = GameMgr.GetIns().GetDataMgr();
            Assert.Equal(DataMgr.BattleType.Story, data.m_BattleType);
            Assert.Equal(2, data.GetEnemyClassId());
            // The AI's deck file, not the class's shipped deck: it holds the Order Knights.
            Assert.Equal(40, data.GetCurrentEnemyDeckData().Count);
            Assert.Contains(100211120, data.GetCurrentEnemyDeckData());
        }

        // Runs frames (a battle's turns take many) until done, within 120000 frames.
        internal static bool Step(Func<bool> done)
        {
            for (int step = 0; !done() && step < 120000; step++)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            return done();
        }

        /// <summary>
        /// Chapter 2's battle is lost (the player only ends turns); the story result's retry button
        /// runs the battle-result chain: the deck selection and its confirmation, the story start on
        /// the server (StoryStartTask), and BattleStarter ends the lost battle and opens the battle
        /// scene, where the chapter's battle is set up again with the chosen deck.
        /// </summary>
        [Fact]
        public void LostStoryBattle_RetryGoesThroughTheDeckSelectionToANewBattle()
        {
            InChapterSelection((ui, info) =>
            {
                BattleResultUIController result = LoseChapter2Battle(ui, info);
                var lost = BattleManagerBase.GetIns();
                Assert.True(result.HomeBtnObj.gameObject.activeInHierarchy);
                result.RetryBtnObj.gameObject.SendMessage("OnClick");

                // The story's decks; the Forest one (class 1) that is complete is chosen and confirmed.
                DeckUI forest = null;
                Assert.True(RunFramesUntil(() => (forest = UnityEngine.Object.FindObjectsOfType<DeckUI>()
                    .FirstOrDefault(d => d.Deck != null && d.Deck.GetDeckClassID() == 1 && d.Deck.IsUsable())) != null));
                forest.gameObject.SendMessage("OnClick");
                UILabel confirmTitle = null;
                Assert.True(RunFramesUntil(() => (confirmTitle = UnityEngine.Object.FindObjectsOfType<UILabel>()
                    .FirstOrDefault(l => l.text == "Dia_DeckSelect_001_Title")) != null));
                confirmTitle.transform.parent.Find("button1").gameObject.SendMessage("OnClick");

                // BattleStarter ends the lost battle and the battle scene makes the new one.
                Assert.True(RunFramesUntil(() => BattleManagerBase.GetIns() != null && BattleManagerBase.GetIns() != lost));
                Assert.Equal(UIManager.ViewScene.Battle, ui.GetCurrentScene());
                var again = BattleManagerBase.GetIns();
                Assert.IsType<SingleBattleMgr>(again);
                DataMgr data = GameMgr.GetIns().GetDataMgr();
                Assert.Equal(DataMgr.BattleType.Story, data.m_BattleType);
                Assert.Equal(2, data.GetEnemyClassId());
                Assert.True(Step(() => again.GetCurrentPhase() is Wizard.Battle.Phase.MulliganPhase));
                Assert.Equal(20, again.BattlePlayer.Class.Life);
            });
        }

        /// <summary>
        /// A lost story battle's home button goes back to the story's chapter selection, not to the
        /// chapter's scenario (whose end would start the battle again).
        /// </summary>
        [Fact]
        public void LostStoryBattle_HomeGoesBackToTheChapterSelection()
        {
            InChapterSelection((ui, info) =>
            {
                BattleResultUIController result = LoseChapter2Battle(ui, info);
                result.HomeBtnObj.gameObject.SendMessage("OnClick");
                Assert.True(RunFramesUntil(() => ui.IsCurrentScene(info.ChapterSelectionView)));
            });
        }

        /// <summary>Chapter 2's battle lost by turn ends only, up to its result's buttons.</summary>
        private BattleResultUIController LoseChapter2Battle(UIManager ui, Wizard.Story.SelectedStoryInfo info)
        {
            // The start's load (the title's, after the login) that the result screen reads.
            var load = new LoadTask();
            load.SetParameter();
            Toolbox.NetworkManager.StartCoroutine(Toolbox.NetworkManager.Connect(load));
            Assert.True(RunFramesUntil(() => load.IsResultSuccess));
            OpenChapter2Battle(ui, info);
            var lost = BattleManagerBase.GetIns();
            Assert.True(Step(() => lost.GetCurrentPhase() is Wizard.Battle.Phase.MulliganPhase));
            PlayerLoopRunner.Step();
            lost.BattleUIContainer.transform.Find("MulliganDecideButton").gameObject.SendMessage("OnClick");
            GameObject turnEnd = lost.BattlePlayer.PlayerBattleView.TurnEndButtonUI.GetTurnEndButton();
            Assert.True(Step(() =>
            {
                if (lost.BattlePlayer.IsSelfTurn && lost.VfxMgr.IsEnd)
                    turnEnd.SendMessage("OnClick");
                return lost.IsBattleEnd;
            }));
            Assert.Equal(BattleManagerBase.BATTLE_RESULT_TYPE.LOSE, lost.BattleResult);
            BattleResultUIController result = UnityEngine.Object.FindObjectsOfType<BattleResultUIController>(true).Single();
            // Set up (hidden, its click joined), then shown at the end of the result.
            Assert.True(Step(() => result.RetryBtnObj.GetComponent<UIEventListener>()?.onClick != null && result.RetryBtnObj.gameObject.activeInHierarchy));
            return result;
        }

        [Fact]
        public void Skip_FiresPendingTimers_AndTheTimersTheyStart()
        {
            var timers = new TimerManager();
            var fired = new List<string>();
            timers.AddTimer(5f, () =>
            {
                fired.Add("reverberation");
                timers.AddTimer(3f, () => fired.Add("additional"));
            });
            var dropped = timers.AddTimer(1f, () => fired.Add("delayed"));
            timers.RemoveTimers(new[] { dropped });

            timers.ForceFinishAll();

            Assert.Equal(new[] { "reverberation", "additional" }, fired);
        }

        [Fact]
        public void AutoReadTimer_RestartsFromItsFullTime_OnReset()
        {
            var clicks = 0;
            var timer = new Wizard.Scenario2.Player.Timer(1f, () => clicks++);
            timer.ManualUpdate(0.9f);
            timer.Reset();
            timer.ManualUpdate(0.9f);
            Assert.Equal(0, clicks);
            timer.ManualUpdate(0.2f);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void BackgroundShake_EasesBackToTheOrigin_WhenStopped()
        {
            var shake = new GameObject("shake").AddComponent<BackgroundShakeManager>();
            var moved = shake.GetComponentInChildren<TweenPosition>(true).transform;
            shake.Init();
            // An endless shake with 1s cycles that moves the background 40 to the right.
            shake.Play(new Wizard.Scenario2.MasterData.BackgroundShakeData(new[] { "shake", "-", "1", "40", "0" }));
            PlayerLoopRunner.RunFrames(15);
            Assert.True(moved.localPosition.x > 10f);
            // Stopped, it brakes back to the origin over 2s instead of snapping there.
            shake.Stop();
            PlayerLoopRunner.RunFrames(1);
            Assert.True(moved.localPosition.x > 10f);
            PlayerLoopRunner.RunFrames(61);
            Assert.Equal(Vector3.zero, moved.localPosition);
            UnityEngine.Object.DestroyImmediate(shake.gameObject);
        }

        [Fact]
        public void ChapterOfTheStoryInfoAnswer_ChoosesItsStoriesAndBattle()
        {
            var chapter = new StoryChapterData(JsonMapper.ToObject(
                "{\"story_id\":100,\"chapter_id\":\"3\",\"clear_status\":1,\"is_skip_battle\":true," +
                "\"battle_setting_list\":[" +
                "{\"player_chara_id\":1,\"deck_class_id\":1,\"enemy_chara_id\":9,\"enemy_class_id\":2,\"enemy_ai_id\":50}," +
                "{\"player_chara_id\":7,\"deck_class_id\":1,\"enemy_chara_id\":9,\"enemy_class_id\":2,\"enemy_ai_id\":51}]," +
                "\"sub_chapter_list\":[{\"sub_chapter_id\":1,\"story_id\":101},{\"sub_chapter_id\":2,\"story_id\":102}]}"));

            Assert.Equal(new[] { 100 }, chapter.GetStartStoryIds(null));
            Assert.Equal(new[] { 102 }, chapter.GetStartStoryIds(2));
            Assert.Equal(new[] { 101, 102 }, chapter.GetStartStoryIds(StoryChapterData.SUB_CHAPTER_ALL));
            Assert.Equal(102, chapter.GetFinishStoryId(StoryChapterData.SUB_CHAPTER_ALL));
            Assert.True(chapter.IsPlayedChapter);
            Assert.False(chapter.IsCleared);
            // A skipped battle still exists, but is not fought.
            Assert.True(chapter.ExistsBattle);
            Assert.False(chapter.IsDoBattle);
            // Two leaders share class 1, so the leader is chosen by chara, not by class.
            Assert.True(chapter.IsDuplicateDeckClass);
            Assert.Equal(51, chapter.FindBattleSettingDataByPlayerCharaId(7).EnemyAiId);
            Assert.Equal(50, chapter.EnemyAiId);
        }

        [Fact]
        public void ScenarioText_ShowsRubyInTheWindow_AndOnlyEmphasisDotsInTheLog()
        {
            var text = "[ruby=\u304b\u3093\u3058]\u6f22\u5b57[/ruby] is [dot]ok[/dot]";
            Assert.Equal("\u6f22\u5b57 is [ruby=\u30fb]o[/ruby][ruby=\u30fb]k[/ruby]",
                Wizard.RubyText.ReplaceDotTagToRubyTag(Wizard.RubyText.RemoveRubyTag(text)));
            Assert.StartsWith("[ruby=\u304b\u3093\u3058]\u6f22\u5b57[/ruby]", Wizard.RubyText.ReplaceDotTagToRubyTag(text));
            Assert.Null(Wizard.RubyText.RemoveRubyTag(null));
        }

        [Fact]
        public void CharacterCommand_ReadsItsNumbersAsWritten_UnderAGermanCulture()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("de-DE");
            try
            {
                var args = new CharacterCommandArgs(new Dictionary<int, string> { { 0, "001" }, { 4, "0.5" }, { 13, "1.5" } });
                Assert.Equal(0.5f, args.PositionX);
                Assert.Equal(1.5f, args.ExecutionDelayTime);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SeStopCommand_WithoutAFadeOutTime_LeavesItToTheSeManagersDefault()
        {
            var args = new SeStopCommandArgs(new Dictionary<int, string> { { 0, "se_001" } });
            Assert.Equal((float?)null, args.FadeOutTime);
        }
    }
}
