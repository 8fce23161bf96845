using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Wizard.Scenario2.Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The story job rests on the chapters of the story info answer, the scenario player's state
    /// machines and timers, and the scenario text's markup. (Playing a whole scenario through
    /// Wizard.Scenario2.Player.Player waits for GameMgr, Se, Cute.Toolbox, Cute.Utility and BaseTask
    /// to enter the build; see the README's left-out list.)
    /// </summary>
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
            Object.DestroyImmediate(driver.gameObject);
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
    }
}
