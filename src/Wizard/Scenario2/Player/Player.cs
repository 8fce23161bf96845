/*
 * Plays a scenario as a Unity component, one group of commands at a time, driven from Update.
 * InitCoroutine loads master data, builds the command list, wires the UI, movie and animation
 * events to triggers and waits until the first commands can run; Play must follow it. Two state
 * machines share the work: the player machine gates whether anything runs (Play, Pause, StopWait,
 * Stop), and the execution machine tracks what the current group waits for (text, timer, choice,
 * animation, movie, click), ending in AllEnd. Entering AllEnd, retiring from the menu or
 * confirming a skip to the end calls FinishCoroutine, which stops loading and raises OnFinish with
 * a ScenarioEndInfo.
 */
using Cute;
using static Se;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
	/// <summary>
	/// シナリオプレイヤー
	/// </summary>
	public class Player : MonoBehaviour
	{

        [SerializeField]
        private LoadManager _loadManager = default;

        [SerializeField]
        private ViewManager _viewManager = default;

        /// <summary>
        /// Set at the start of InitCoroutine and read by the menu, skip and summary logic, so those
        /// paths need initialisation to have run.
        /// </summary>
        private ScenarioInfo _scenarioInfo = default;

        /// <summary>
        /// Created in InitCoroutine with this player; supplies command groups, tag jumps and skip
        /// end timings.
        /// </summary>
        private CommandManager _commandManager = default;

        /// <summary>
        /// First command of the next group to execute. It advances when a group runs, jumps to a
        /// tag after a choice, and is null once the last group has run.
        /// </summary>
        private ICommand _nextCommand = default;

        /// <summary>
        /// Drives every timer of this player (transition waits, delayed executions, reverberation);
        /// it only advances in UpdatePlayer while the player is neither stopping nor stopped.
        /// </summary>
        private readonly TimerManager _timerManager = new TimerManager();

        /// <summary>
        /// Guards FinishCoroutine so the end info is built and OnFinish raised at most once,
        /// whichever path finishes first.
        /// </summary>
        private bool _isFinished = default;

        /// <summary>
        /// True only for the duration of Skip, so OnExitClickWaitState leaves out the text feed
        /// sound for the state changes the skip forces.
        /// </summary>
        private bool _isSkipping = default;

        /// <summary>
        /// Mirrors the auto message preference; re-read by ReflectSettings at init and after the
        /// menu closes.
        /// </summary>
        private bool _isAutoReading = default;

        /// <summary>
        /// Created in SetCallback and fires a Click trigger. It is only advanced in ClickWait while
        /// no voice plays, and reset on Play and on leaving ClickWait, so the text advances one
        /// interval after the voice ends.
        /// </summary>
        private Timer _autoReadingIntervalTimer = default;
        private static readonly float AUTO_READING_INTERVAL_TIME = 1.0f;

        /// <summary>
        /// Seconds waited after the last text finishes before the additional reverberation wait
        /// starts.
        /// </summary>
        private static readonly float REVERBERATION_TIME = 1.8f;

        /// <summary>
        /// Extra seconds after the reverberation wait before the final click wait; taken from the
        /// command manager at init and set to 0 when the reader clicks during ReverberationEndWait.
        /// </summary>
        private float _additionalReverberationTime = default;

        /// <summary>
        /// Gates execution: starts in Pause, so nothing runs until Play is called after
        /// InitCoroutine.
        /// </summary>
        private readonly StateMachine<PlayerStateType, PlayerTriggerType> _playerStateMachine =
            CreatePlayerStateMachine();

        /// <summary>
        /// Tracks what the current command group waits for; its triggers come from view events,
        /// timers and clicks wired in SetCallback.
        /// </summary>
        private readonly StateMachine<ExecutionStateType, ExecutionTriggerType> _executionStateMachine =
            CreateExecutionStateMachine();

        /// <summary>
        /// Keeps ShowLoadingIcon and HideLoadingIcon from opening or closing the scene loading
        /// overlay twice in a row.
        /// </summary>
        private bool _isShowingLoadingIcon = default;

        /// <summary>
        /// Timers of delayed commands that are cancelled when the next group starts; they are
        /// passed to RemoveTimers at the top of UpdateCommandExecutionState.
        /// </summary>
        private readonly List<Timer> _delayExecutionTimers = new List<Timer>();

        /// <summary>
        /// Static handle to the most recently started player, set in Start and cleared in
        /// OnDestroy, for code that needs a MonoBehaviour.
        /// </summary>
        public static MonoBehaviour MonoBehaviour { get; private set; } = default;

        public MasterDataManager MasterDataManager { get; private set; } = default;

        public ViewManager ViewManager => _viewManager;

        public event Action<ScenarioEndInfo> OnFinish = default;

        /// <summary>
        /// 選択肢選択時に、アンロックするチャプターIDのリストを返す
        /// </summary>
        public IReadOnlyList<string> UnlockedChaptersByChoice => _scenarioInfo.UnlockedChaptersByChoice;

        /// <summary>
        /// EDアンロックになるか返す
        /// </summary>
        public bool IsReleasedAnotherEnding => _scenarioInfo.IsReleasedAnotherEnding;

        /// <summary>
        /// プレイヤーが止まっているかのフラグ
        /// </summary>
        public bool IsStopped => _playerStateMachine.CurrentStateType == PlayerStateType.Stop;

        /// <summary>
        /// True once the last group has been taken, since _nextCommand is null only then.
        /// </summary>
        private bool IsExecutedAllCommands => _nextCommand == null;

        private void Start()
        {
            MonoBehaviour = this;
        }

        private void OnDestroy()
        {
            MonoBehaviour = null;
        }

        private void Update()
        {
            UpdatePlayer();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public IEnumerator InitCoroutine(
            Resource.ResourceManager resourceManager, ScenarioInfo scenarioInfo, string startTextId)
		{
            // Stored first because later steps and the callbacks read the chapter, option and
            // tutorial data from it.
            _scenarioInfo = scenarioInfo;

            // Temporary voices are downloaded before the master data is initialised, so the rest
            // of the setup runs only after that download has finished.
            yield return ScenarioTemporaryVoice.DownloadCoroutine(scenarioInfo.TemporaryVoiceDownlaodInfo);

            MasterDataManager = new MasterDataManager();
            yield return MasterDataManager.InitCoroutine(resourceManager, scenarioInfo);

            // Built from the summary master data before the view is initialised, since
            // ViewManager.Init takes it as an argument; it may be null when no summary applies.
            var summaryLogData = CreateSummaryLogData(scenarioInfo, MasterDataManager.SummaryTextMasterData);
            _viewManager.Init(MasterDataManager.CommonParamMasterData, scenarioInfo.Option.IsPlayVoice, summaryLogData);

            _commandManager = new CommandManager(this);
            // Execution begins at the command of the line startTextId names, else at the first
            // command.
            _nextCommand = (startTextId != null) ? _commandManager.Commands.First(x => x.MessageTextId == startTextId) : _commandManager.FirstCommand;
            _additionalReverberationTime = _commandManager.AdditionalReverberationTime;

            // Wires the view events to triggers and creates the auto reading timer; it must run
            // before Play, which resets that timer.
            SetCallback();

            ReflectSettings();

            _loadManager.Init(resourceManager, _commandManager);

            // Resources are preloaded when play starts partway through or when a skip can end
            // partway, since either case can jump past commands the normal loading order would
            // reach first.
            var isPreLoadResource = (startTextId != null) || _commandManager.ExistsHalfwaySkipEndTiming;

            IReadOnlyList<ICommand> loadedCommands = null;

            // Every voice listed in the individual parameter master data is passed to the first
            // load as an extra resource handle.
            var otherResourceHandles = MasterDataManager.IndividualParamMasterData.VoiceDefineDatas
                                                        .Select(x => (Resource.IResourceHandle)new Resource.VoiceHandle(x.FileName))
                                                        .ToList();

            // loadedCommands is filled by the callback of the first load, which this coroutine
            // waits for, so it is set before the loop below reads it.
            yield return _loadManager.FirstLoadCoroutine(
                isPreLoadResource,
                otherResourceHandles,
                result => loadedCommands = result);

            _loadManager.StartLoad();

            // Init only returns once every command from the first load reports CanExecute, so the
            // first group can run on the first Play frame.
            while (loadedCommands.Any(x => x.CanExecute == false))
            {
                yield return null;
            }
        }

		/// <summary>
		/// 再生
		/// </summary>
		public void Play()
        {
            // Leaves Pause for Play; from StopWait or Stop no Play transition is defined in the
            // player machine.
            _playerStateMachine.SetTrigger(PlayerTriggerType.Play);
            // Restarts the auto reading interval so time spent paused in a dialog does not count
            // toward the next automatic click.
            _autoReadingIntervalTimer.Reset();
        }

		/// <summary>
		/// 一時停止
		/// </summary>
		private void Pause()
		{
			_playerStateMachine.SetTrigger(PlayerTriggerType.Pause);
		}

		/// <summary>
		/// 停止するまで待つ
		/// </summary>
		public IEnumerator StopPlayerCoroutine()
		{
			// Entering StopWait halts UpdatePlayer at once, before loading is paused and drained.
			_playerStateMachine.SetTrigger(PlayerTriggerType.StopWait);

			_loadManager.PauseLoad();

			// Waits for any load in progress to finish before declaring the player stopped.
			while (_loadManager.IsLoading)
            {
				yield return null;
            }

			_playerStateMachine.SetTrigger(PlayerTriggerType.Stop);
		}

        private void Finish()
		{
			Finish(false, false);
		}

		public void ForceFinish()
		{
			Finish(false, true);
		}

		private void Retire()
        {
			Finish(true, false);
        }

		/// <summary>
		/// isRetired marks a menu retire and isForceFinished an external ForceFinish; both false is
		/// a normal end or a skip to the scenario end.
		/// </summary>
		private void Finish(bool isRetired, bool isForceFinished)
		{
			StartCoroutine(FinishCoroutine(isRetired, isForceFinished));
		}

		private IEnumerator FinishCoroutine(bool isRetired, bool isForceFinished)
		{
			// Only the first call proceeds; later calls end here even while the first is still
			// waiting for the stop.
			if (_isFinished == true)
            {
				yield break;
            }

			_isFinished = true;

            yield return StopPlayerCoroutine();

			var endInfo = CreateScenarioEndInfo(isRetired, isForceFinished, _lastChosenChoiceData);
            // The end info is built only after the player has stopped, using the last chosen
            // choice recorded by OnEndChoiceWindow.
            OnFinish.Call(endInfo);
		}

		private static ScenarioEndInfo CreateScenarioEndInfo(bool isRetired, bool isForceFinished, ChoiceData chosenChoiceData)
        {
            // A retire never unlocks a chapter; otherwise the unlock comes from the last choice,
            // and is null if no choice was made.
            var unlockChapterId = ((isRetired == false) && (chosenChoiceData != null)) ? chosenChoiceData.UnlockChapterId : null;

            // Retire wins over force finish: (true, true) gives SERIES_END_QUIT, (false, true)
            // gives SERIES_END_RECORD, (false, false) gives SERIES_END.
            var type = (isRetired ? TYPE.SERIES_END_QUIT :
			            isForceFinished ? TYPE.SERIES_END_RECORD :
						TYPE.SERIES_END);


            // The bad and another ending flags come from the last choice even when retired; with
            // no choice both are false.
            var isBadEding = (chosenChoiceData != null) && (chosenChoiceData.EndingType == ScenarioEndingType.Bad);            
            var isAnotherEnding = (chosenChoiceData != null) && (chosenChoiceData.EndingType == ScenarioEndingType.Another);
            return new ScenarioEndInfo(isRetired, isBadEding, isAnotherEnding, unlockChapterId, type);
        }

		private void Skip()
		{
            // Set before the loop so the click wait exit callback plays no feed sound for each
            // forced step.
            _isSkipping = true;

			// Ends every pending timer first, so waits and delayed executions of the current group
			// complete before skipping on.
			_timerManager.ForceFinishAll();
            _viewManager.ProcessBeforeSkip();

            IReadOnlyList<ICommand> commands;

            // Each pass forces CommandExecution and runs one group in skip mode, ignoring the
            // state the previous group asked to wait in.
            do
            {
                _executionStateMachine.ForceChangeState(ExecutionStateType.CommandExecution);
				commands = UpdateCommandExecutionState(isSkip: true);

            } while (commands.Any(x => (x.SkipEndTiming != SkipEndTiming.None) || (x.IsEnd)) == false);
            
			// One view update so the skipped-to state is drawn before normal play resumes.
			_viewManager.ManualUpdate();

            _isSkipping = false;
        }

        private void UpdatePlayer()
		{
            var type = _playerStateMachine.CurrentStateType;

			// Stopping and stopped players do no work at all, not even timers or view updates.
			if ((type == PlayerStateType.StopWait) ||
                (type == PlayerStateType.Stop))
				{ return; }

            _timerManager.ManualUpdate(Time.deltaTime);

            // While paused, timers and the view keep updating but no new command group runs and
            // auto reading does not advance.
            if (type == PlayerStateType.Play)
            {
                UpdateEachState();
            }

			_viewManager.ManualUpdate();
		}

		/// <summary>
		/// Only these two states do per-frame work; every other execution state waits for a view
		/// event or a timer trigger.
		/// </summary>
		private void UpdateEachState()
		{
			switch (_executionStateMachine.CurrentStateType)
			{
				case ExecutionStateType.CommandExecution:
                    UpdateCommandExecutionState(isSkip: false);
					break;
				
				case ExecutionStateType.ClickWait:
					UpdateClickWaitState();
					break;
			}
		}

		private IReadOnlyList<ICommand> UpdateCommandExecutionState(bool isSkip)
        {
            // Drops the cancellable delayed executions of the previous group. A command with a 0.5
            // second delay and IsCancelDelayExecution whose group is advanced after 0.3 seconds
            // has its timer passed to RemoveTimers here.
            _timerManager.RemoveTimers(_delayExecutionTimers);
            _delayExecutionTimers.Clear();

            // GetCommandGroup returns the group that starts at _nextCommand and gives, through the
            // out value, the command that starts the next one.
            var commandGroup = _commandManager.GetCommandGroup(_nextCommand, out var nextCommand);

			// When any command of the group is not loaded yet, the loading icon shows and nothing
			// advances; the same group is tried again next frame, and Skip receives null.
			if (commandGroup.Any(x => x.CanExecute == false) == true)
			{
                ShowLoadingIcon();
                return null;
			}

            _nextCommand = nextCommand;

            HideLoadingIcon();

            _viewManager.ProcessBeforeCommandExecution();

            // AllCommandsEnd is set before the last group executes, so the start triggers its
            // commands raise use the AllCommandsEnd transitions into the Last wait states that
            // lead to reverberation and the final click.
            if (_nextCommand == null)
            {
                _executionStateMachine.SetTrigger(ExecutionTriggerType.AllCommandsEnd);
            }

            ExecuteCommands(commandGroup, isSkip);

            if (isSkip == false)
            {
                // The longest TransitionWaitTime of the group sets the wait; with waits 0.5 and
                // 2.0 the machine waits 2.0 seconds in TimerEndWait before returning to
                // CommandExecution.
                var maxCommand = commandGroup.FindMax(x => x.TransitionWaitTime);
                var waitTime = maxCommand.TransitionWaitTime;
			
                // With no positive wait and no start trigger from the commands, the machine stays
                // in CommandExecution and the next group runs on the next frame.
                if (waitTime > 0.0f)
                {
                    _executionStateMachine.SetTrigger(ExecutionTriggerType.TimerStart);
                    _timerManager.AddTimer(waitTime, () => _executionStateMachine.SetTrigger(ExecutionTriggerType.TimerEnd));
                }
            }

            _viewManager.ProcessAfterCommandExecution(commandGroup, isSkip);

			return commandGroup;
		}

		private void UpdateClickWaitState()
		{
			// The interval counts only while no voice plays, so auto reading waits for the voice
			// to end before advancing.
			if ((_isAutoReading == true) &&
				(_viewManager.VoiceManager.IsPlayingVoice == false))
			{
				_autoReadingIntervalTimer.ManualUpdate(Time.deltaTime);
			}
		}

        private void ExecuteCommands(IReadOnlyList<ICommand> commands, bool isSkip)
        {
            if (isSkip == true)
            {
                // 遅延実行時間の順に実行する
                var orderedCommands = commands.OrderBy(x => x.ExecutionDelayTime);

                foreach (var command in orderedCommands)
                {
                    command.Execute(isSkip: true);
                }
            }
            else
            {
                // Delay 0 or less runs at once; a positive delay schedules the execution on the
                // timer manager, and only cancellable ones are remembered for removal.
                foreach (var command in commands)
                {
                    var delayTime = command.ExecutionDelayTime;

                    if (delayTime <= 0.0f)
                    {
                        command.Execute(isSkip: false);
                    }
                    else
                    {
                        // The lambda captures this iteration's command, so each timer runs its own
                        // command.
                        var timer = _timerManager.AddTimer(delayTime, () => command.Execute(isSkip: false));

						if (command.IsCancelDelayExecution == true)
						{
							_delayExecutionTimers.Add(timer);
						}
                    }
                }
            }
        }

        private static StateMachine<PlayerStateType, PlayerTriggerType> CreatePlayerStateMachine()
		{
			// Play and Pause toggle with each other, both can go to StopWait, StopWait only goes
			// to Stop, and Stop has no way out.
			var states = new[]
			{
				new State<PlayerStateType, PlayerTriggerType>(
					PlayerStateType.Play,
					new [] {
						Transition.Create(PlayerTriggerType.Pause, PlayerStateType.Pause),
						Transition.Create(PlayerTriggerType.StopWait, PlayerStateType.StopWait)
					}),
				new State<PlayerStateType, PlayerTriggerType>(
					PlayerStateType.Pause,
					new[] {
						Transition.Create(PlayerTriggerType.Play, PlayerStateType.Play),
						Transition.Create(PlayerTriggerType.StopWait, PlayerStateType.StopWait),
					}),
				new State<PlayerStateType, PlayerTriggerType>(
					PlayerStateType.StopWait, Transition.Create(PlayerTriggerType.Stop, PlayerStateType.Stop)),
				new State<PlayerStateType, PlayerTriggerType>(PlayerStateType.Stop),
			};

			return StateMachine.Create(states, PlayerStateType.Pause);
		}

        private static StateMachine<ExecutionStateType, ExecutionTriggerType> CreateExecutionStateMachine()
        {
            // Two parallel chains: the normal waits return to CommandExecution, while the waits
            // after AllCommandsEnd lead through the Last states to LastClickWait and AllEnd.
            // ChoiceStart from AllCommandsEnd goes to the normal ChoiceEndWait and back to
            // CommandExecution.
            var states = new[]
            {
                // メッセージ送り実行中状態
                new State<ExecutionStateType, ExecutionTriggerType>(
                    ExecutionStateType.CommandExecution,
                    new[]
                    {
                        Transition.Create(ExecutionTriggerType.TypewriterStart, ExecutionStateType.TypewriterEndWait),
						Transition.Create(ExecutionTriggerType.TimerStart, ExecutionStateType.TimerEndWait),
						Transition.Create(ExecutionTriggerType.ChoiceStart, ExecutionStateType.ChoiceEndWait),
						Transition.Create(ExecutionTriggerType.AnimationStart, ExecutionStateType.AnimationEndWait),
						Transition.Create(ExecutionTriggerType.MovieStart, ExecutionStateType.MovieEndWait),
                        Transition.Create(ExecutionTriggerType.AllCommandsEnd, ExecutionStateType.AllCommandsEnd),
                    }),
                // テキストが流れている時の状態
                new State<ExecutionStateType, ExecutionTriggerType>(
                    ExecutionStateType.TypewriterEndWait,
                    Transition.Create(ExecutionTriggerType.TypewriterEnd, ExecutionStateType.ClickWait)),
                // クリック待ち状態
                new State<ExecutionStateType, ExecutionTriggerType>(
                    ExecutionStateType.ClickWait,
                    Transition.Create(ExecutionTriggerType.Click, ExecutionStateType.CommandExecution)),
                // 指定時間次へ送られるまでの状態
                new State<ExecutionStateType, ExecutionTriggerType>(
                    ExecutionStateType.TimerEndWait,
                    Transition.Create(ExecutionTriggerType.TimerEnd, ExecutionStateType.CommandExecution)),
                // 選択肢選択終了を待つ状態
                new State<ExecutionStateType, ExecutionTriggerType>(
					ExecutionStateType.ChoiceEndWait,
					Transition.Create(ExecutionTriggerType.ChoiceEnd, ExecutionStateType.CommandExecution)),

                // アニメーションが終了するのを待つ状態
                new State<ExecutionStateType, ExecutionTriggerType>(
					ExecutionStateType.AnimationEndWait,
					Transition.Create(ExecutionTriggerType.AnimationEnd, ExecutionStateType.CommandExecution)),

				// ムービーが終了するのを待つ状態
				new State<ExecutionStateType, ExecutionTriggerType>(
					ExecutionStateType.MovieEndWait,
					Transition.Create(ExecutionTriggerType.MovieEnd, ExecutionStateType.CommandExecution)),


                // すべてのコマンドが終了した状態
                new State<ExecutionStateType, ExecutionTriggerType>(
                    ExecutionStateType.AllCommandsEnd,
                    new[]
                    {
                        Transition.Create(ExecutionTriggerType.TypewriterStart, ExecutionStateType.LastTypewriterEndWait),
						Transition.Create(ExecutionTriggerType.TimerStart, ExecutionStateType.LastTimerEndWait),
                        Transition.Create(ExecutionTriggerType.ChoiceStart, ExecutionStateType.ChoiceEndWait),
						Transition.Create(ExecutionTriggerType.AnimationStart, ExecutionStateType.LastAnimationEndWait),
						Transition.Create(ExecutionTriggerType.MovieStart, ExecutionStateType.LastMovieEndWait),
                    }),
                // 最後のテキストが流れている時の状態
                new State<ExecutionStateType, ExecutionTriggerType>(
                    ExecutionStateType.LastTypewriterEndWait,
                    Transition.Create(ExecutionTriggerType.TypewriterEnd, ExecutionStateType.ReverberationEndWait)),
                // 残響中の状態
                new State<ExecutionStateType, ExecutionTriggerType>(
                    ExecutionStateType.ReverberationEndWait,
                    Transition.Create(ExecutionTriggerType.ReverberationEnd, ExecutionStateType.AdditionalReverberationEndWait)),
                // 追加残響中の状態
                new State<ExecutionStateType, ExecutionTriggerType>(
                    ExecutionStateType.AdditionalReverberationEndWait,
                    new []
                    {
                        Transition.Create(ExecutionTriggerType.AdditionalReverberationEnd, ExecutionStateType.LastClickWait),
                        Transition.Create(ExecutionTriggerType.Click, ExecutionStateType.LastClickWait),
                    }),
                // 指定時間次へ送られるまでの状態
                new State<ExecutionStateType, ExecutionTriggerType>(
                    ExecutionStateType.LastTimerEndWait,
                    Transition.Create(ExecutionTriggerType.TimerEnd, ExecutionStateType.LastClickWait)),
				// アニメーションが終了するのを待つ状態
				new State<ExecutionStateType, ExecutionTriggerType>(
					ExecutionStateType.LastAnimationEndWait,
					Transition.Create(ExecutionTriggerType.AnimationEnd, ExecutionStateType.LastClickWait)),
				// ムービーが終了するのを待つ状態
				new State<ExecutionStateType, ExecutionTriggerType>(
					ExecutionStateType.LastMovieEndWait,
					Transition.Create(ExecutionTriggerType.MovieEnd, ExecutionStateType.LastClickWait)),

				// 最後のクリック待ち状態
				new State<ExecutionStateType, ExecutionTriggerType>(
                    ExecutionStateType.LastClickWait,
                    Transition.Create(ExecutionTriggerType.Click, ExecutionStateType.AllEnd)),
                // すべて終了した状態
                new State<ExecutionStateType, ExecutionTriggerType>(ExecutionStateType.AllEnd),
            };

            return StateMachine.Create(states, ExecutionStateType.CommandExecution);
        }

        private void SetCallback()
        {
            var uiManager = _viewManager.UiManager;
            var ui = uiManager.NormalUi;

            var messageWindow = ui.MessageWindow;

            // Simulates a reader click after AUTO_READING_INTERVAL_TIME seconds of auto reading in
            // ClickWait.
            _autoReadingIntervalTimer = new Timer(AUTO_READING_INTERVAL_TIME, () =>
            {
                _executionStateMachine.SetTrigger(ExecutionTriggerType.Click);
            });

			ui.OnClickReadingCollider       += OnClickReadingCollider;

			// Typewriter start and finish move the machine into and out of a text wait; the same
			// triggers serve the normal and the Last chains.
			messageWindow.OnStartTypewriter  += () => _executionStateMachine.SetTrigger(ExecutionTriggerType.TypewriterStart);
			messageWindow.OnFinishTypewriter += () => _executionStateMachine.SetTrigger(ExecutionTriggerType.TypewriterEnd);

			uiManager.OnStartChoiceWindow   += () => _executionStateMachine.SetTrigger(ExecutionTriggerType.ChoiceStart);
			// The choice end handler also jumps to the chosen tag and records the choice, so it is
			// a method rather than a plain trigger.
			uiManager.OnEndChoiceWindow     += OnEndChoiceWindow;

			var movieManager                 = _viewManager.MovieManager;
			movieManager.OnStartMovie       += () => _executionStateMachine.SetTrigger(ExecutionTriggerType.MovieStart);
			movieManager.OnEndMovie         += () => _executionStateMachine.SetTrigger(ExecutionTriggerType.MovieEnd);

			var animationManager             = _viewManager.AnimationManager;
			animationManager.OnStartAnimation += () => _executionStateMachine.SetTrigger(ExecutionTriggerType.AnimationStart);
			animationManager.OnEndAnimation   += () => _executionStateMachine.SetTrigger(ExecutionTriggerType.AnimationEnd);

            {
                var state        = _executionStateMachine.GetState(ExecutionStateType.ClickWait);
                // Shows the message end icon on entering ClickWait; OnExitClickWaitState hides it
                // again.
                state.OnEnter   += () => { messageWindow.SetMessageEndIconActive(true); };
                state.OnExit    += OnExitClickWaitState;
            }

            {
                var state        = _executionStateMachine.GetState(ExecutionStateType.ReverberationEndWait);
                // 1.8 seconds after the last text finishes, ReverberationEnd moves on to the
                // additional reverberation wait.
                state.OnEnter   += () =>
                {
                    _timerManager.AddTimer(REVERBERATION_TIME, () => _executionStateMachine.SetTrigger(ExecutionTriggerType.ReverberationEnd));
                };
            }

            {
                var state      = _executionStateMachine.GetState(ExecutionStateType.AdditionalReverberationEndWait);
                state.OnEnter += () =>
                {
                    // The length is read on entry, so a click during ReverberationEndWait that set
                    // it to 0 makes this wait end on the next timer update.
                    _timerManager.AddTimer(_additionalReverberationTime, () => _executionStateMachine.SetTrigger(ExecutionTriggerType.AdditionalReverberationEnd));
                };
            }

            {
                var state      = _executionStateMachine.GetState(ExecutionStateType.LastClickWait);
                state.OnEnter += () =>
                {
                    messageWindow.SetScenarioEndIconActive(true);
                };
            }

            {
                var state       = _executionStateMachine.GetState(ExecutionStateType.AllEnd);
                // Reaching AllEnd through the final click finishes the scenario normally.
                state.OnEnter  += () => Finish();
            }

			ui.OnClickMenuButton     += OnClickMenuButton;
			ui.OnClickLogButton      += OnClickLogButton;
			ui.OnClickSkipButton     += OnClickSkipButton;
        }

        private void OnClickReadingCollider()
        {
            // Clicks do nothing unless playing, so paused dialogs and stopping players ignore
            // them.
            if (_playerStateMachine.CurrentStateType != PlayerStateType.Play)
            { return; }

			// The trigger is applied first; the state read afterwards shows whether the click had
			// a transition to take.
			_executionStateMachine.SetTrigger(ExecutionTriggerType.Click);

            var stateType = _executionStateMachine.CurrentStateType;

			// In a typewriter wait there is no Click transition, so the click completes the text
			// instead of advancing.
			if ((stateType == ExecutionStateType.TypewriterEndWait) ||
				(stateType == ExecutionStateType.LastTypewriterEndWait))
			{
                _viewManager.UiManager.NormalUi.MessageWindow.FinishTypewriter();
			}
			else if (stateType == ExecutionStateType.ReverberationEndWait)
			{
				_additionalReverberationTime = 0.0f;
			}
        }

        private ChoiceData _lastChosenChoiceData = default;

        private void OnEndChoiceWindow(ChoiceData chosenChoiceData)
        {
            _executionStateMachine.SetTrigger(ExecutionTriggerType.ChoiceEnd);

			// The jump target replaces the next command after the ChoiceEnd trigger, before the
			// next frame runs the group at that tag.
			_nextCommand = _commandManager.GetTagCommand(chosenChoiceData.JumpDestinationTag);

			_lastChosenChoiceData = chosenChoiceData;
        }

        private void OnExitClickWaitState()
        {
            var ui = _viewManager.UiManager.NormalUi;

            ui.MessageWindow.SetMessageEndIconActive(false);

            _autoReadingIntervalTimer.Reset();

			// Feed sound plays on every normal leave of ClickWait, whether from a click or from
			// auto reading.
			if (_isSkipping == false)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(TYPE.SYS_FEED_TEXT, false);
			}
        }

        private void OnClickMenuButton()
        {
			if (CanClickButton() == false)
            { return; }

			GameMgr.GetIns().GetSoundMgr().PlaySe(TYPE.SYS_BTN_DECIDE, false);

			// Pausing stops command execution while the menu is open; the menu callback resumes
			// with Play before retiring or re-reading settings.
			Pause();
            MenuDialog.Open(_scenarioInfo.IsTutorial, isRetire =>
            {
                Play();

                // Retire finishes with isRetired, so no chapter unlock reaches the end info.
                if (isRetire == true)
                {
                    Retire();
                }
                else
                {
                    ReflectSettings();
                }
            });
        }

        private void OnClickLogButton()
        {
			if (CanClickButton() == false)
			{ return; }

			GameMgr.GetIns().GetSoundMgr().PlaySe(TYPE.SYS_BTN_DECIDE, false);

			Pause();

            var voiceManager = _viewManager.VoiceManager;

            // Clicking a voice in the log stops both the scenario voice and any log voice before
            // playing the chosen one.
            Action<string> onClickVoice = voiceId =>
            {
                voiceManager.StopVoice();
                voiceManager.StopLogVoice();
                voiceManager.PlayLogVoice(voiceId);
            };

            _viewManager.UiManager.NormalUi.MessageLogDialog.Open(voiceManager.CanPlayVoice, onClickVoice, () =>
            {
                voiceManager.StopLogVoice();
                Play();
            });
        }

        private void OnClickSkipButton()
        {
			if (CanClickButton() == false)
			{ return; }

			GameMgr.GetIns().GetSoundMgr().PlaySe(TYPE.SYS_BTN_DECIDE, false);

			Pause();

            // The end timing is found from the next command, so the dialog and the choice below
            // reflect where this skip would stop.
            var skipEndTiming = _commandManager.FindSkipEndTiming(_nextCommand);
            var summaryData = MasterDataManager.SummaryTextMasterData.GetData(_scenarioInfo.ChapterId, _scenarioInfo.SubChapterId);
            SkipConfirmDialog.Open(skipEndTiming, _scenarioInfo, summaryData, isSkip =>
            {
                Play();

                if (isSkip == true)
                {
                    // A skip to the scenario end finishes at once instead of running groups in
                    // skip mode.
                    if (skipEndTiming == SkipEndTiming.ScenarioEnd)
                    {
                        Finish();
                    }
                    else
                    {
                        Skip();
                    }
                }
            });
        }

		private bool OnClickAndroidBackKey()
		{
			// Named isPlaying, but it is true when a dialog, the loading overlay, a non-normal
			// view or a choice window is active; the back key then does nothing and returns false.
			var isPlaying = UIManager.GetInstance().IsNowOpenActiveDialog() == true ||
							UIManager.GetInstance().isOpenLoading() == true ||
							_viewManager.ViewType != ViewType.Normal ||
							_viewManager.UiManager.IsActiveChoiceWindow == true;

			if (isPlaying == false)
            {
				// Returns true once it has called the menu handler, even when that handler returns
				// early because the player is not in Play.
				OnClickMenuButton();
				return true;
            }

			return false;
		}

		private bool CanClickButton()
		{
			return (_playerStateMachine.CurrentStateType == PlayerStateType.Play);
		}
        
        private void ReflectSettings()
        {
            ReflectAutoReadingSetting();
        }

        private void ReflectAutoReadingSetting()
        {
            // Re-reads the auto message preference, so a change made in the menu takes effect when
            // it closes.
            var isAutoReading = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.AUTO_MESSAGE);
            SwitchAutoReading(isAutoReading);
        }

        private void SwitchAutoReading(bool isOn)
        {
            _isAutoReading = isOn;

            var messageWindow = _viewManager.UiManager.NormalUi.MessageWindow;
            
            messageWindow.SetAutoReadingLabelActive(isOn);
        }

        private static SummaryLogData CreateSummaryLogData(ScenarioInfo scenarioInfo, SummaryTextMasterData summaryData)
        {
            string summarizedChapterId;
            var chapterId = scenarioInfo.ChapterId;

            // Tutorial chapters show the summary of the previous chapter: chapter 3 reads the
            // summary of chapter 2, chapter 1 has none.
            if (scenarioInfo.IsTutorialCategory == true)
            {
                if (chapterId == "1")
                {
                    // チュートリアルのストーリー1は前半後半に分かれていない。
                    return null;
                }

                // int.Parse throws FormatException when a tutorial chapter id is not a whole
                // number.
                summarizedChapterId = (int.Parse(chapterId) - 1).ToString();
            }
            else
            {
                // Non-tutorial first halves get no summary; a second half shows the first half
                // summary of its own chapter.
                if (scenarioInfo.IsFirstHalf == true)
                {
                    return null;
                }

                summarizedChapterId = chapterId;
            }

            var data = summaryData.GetData(summarizedChapterId, scenarioInfo.SubChapterId);
            // Only FirstHalfSummary is used, since a summary exists only for content before the
            // part being played.
            return new SummaryLogData(data.FirstHalfSummary);
        }

        private void ShowLoadingIcon()
        {
            if (_isShowingLoadingIcon == false)
            {
				_isShowingLoadingIcon = true;
				UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
			}
        }

        private void HideLoadingIcon()
        {
			if (_isShowingLoadingIcon == true)
			{
				_isShowingLoadingIcon = false;
				UIManager.GetInstance().closeInSceneCenterLoading();
			}
		}
    }
}
