/*
 * Builds the scenario's command list from raw string rows and runs it step by step. The
 * constructor turns each row into a command through a table indexed by command id, marks the final
 * command as the end, and records the index of every tagged command. ExecuteStep runs commands
 * from the current index until it reaches one whose Info is marked null, following NextTag jumps
 * along the way. JumpToTag, also called by the choice callback, moves the shared index.
 * GetSkipEndType looks ahead along the same path without executing anything.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Wizard.ScenarioCommand
{
    public class CommandController
    {
        private readonly ICommand[] _commands;
        /// <summary>
        /// -1 means nothing has run yet. Each step pre-increments before reading, so the first
        /// command read is at index 0.
        /// </summary>
        private int _executionIndex = -1;
        private CommandExecutionMode _executionMode;
        private readonly Dictionary<string, int> _tagIndices;

        public CommandController(ScenarioUI view, Scenario system, List<string[]> allCommandDatas)
        {
            _commands = CreateCommands(view, system, this, allCommandDatas);
            // Last() throws on an empty list, so a scenario needs at least one row.
            _commands.Last().Info.IsEnd = true;
            _tagIndices = CreateTagIndices(_commands);
        }

        private static ICommand[] CreateCommands(ScenarioUI view, Scenario system, CommandController controller, List<string[]> allCommandDatas)
        {
            var result = new ICommand[allCommandDatas.Count];
            var commandTypeTable = CreateCommandTypeTable();

            for (var i = 0; i < allCommandDatas.Count; i++)
            {
                var commandDatas = allCommandDatas[i];
                // A null row becomes a NullCommand, so array positions stay aligned with the rows.
                result[i] = (commandDatas == null) ? new NullCommand() : CreateCommand(view, system, controller, commandTypeTable, commandDatas);
            }

            return result;
        }

        private static ICommand CreateCommand(ScenarioUI view, Scenario system, CommandController controller, Type[] commandTypeTable, string[] commandDatas)
        {
            var index = 0;
            // Each row is an id followed by key/value pairs. For example,
            // {"35","0","t1","1","tagA"} makes a ChoicesCommand whose args get key 0 = "t1" and
            // key 1 = "tagA".
            var commandId = int.Parse(commandDatas[index++]);

            var argDatas = new Dictionary<int, string>();
            while (index < commandDatas.Length)
            {
                // Both reads advance index, so an odd number of entries after the id runs past the
                // array and throws. A repeated key makes Dictionary.Add throw.
                argDatas.Add(int.Parse(commandDatas[index++]), commandDatas[index++]);
            }

            var param = new CommandCtorParam(view, system, controller, argDatas);
            // An id whose table slot is null, or which lies outside the table, fails here.
            return (ICommand)Activator.CreateInstance(commandTypeTable[commandId], param);
        }

        /// <summary>
        /// Before the first step the index is -1, so the scenario is never reported as ended at
        /// that point.
        /// </summary>
        public bool IsEnd => (_executionIndex >= 0) ? _commands[_executionIndex].Info.IsEnd : false;
        public bool IsSkipMode => _executionMode == CommandExecutionMode.Skip;

        public void ExecuteStep()
        {
            if (IsEnd)
            {
                return;
            }

            // Collects every command reached in this step, including the one that stops it, for
            // the skip-mode check afterwards.
            var executeCommands = new List<ICommand>();

            while (true)
            {
                // After a jump the index sits on the tag's command, so this increment resumes at
                // the command after it. For example, a tag at 5 makes 6 the next read.
                var command = _commands[++_executionIndex];
                var info = command.Info;

                executeCommands.Add(command);

                // The command flagged IsNull ends the step without being executed.
                if (info.IsNull)
                {
                    break;
                }

                command.Execute(_executionMode);

                // The jump is taken after the command runs and redirects the rest of this step.
                if (info.NextTag != null)
                {
                    JumpToTag(info.NextTag);
                }
            }

            UpdateExecutionMode(executeCommands);
        }

        private void UpdateExecutionMode(List<ICommand> stepCommands)
        {
            if (_executionMode != CommandExecutionMode.Skip)
            {
                return;
            }

            foreach (var command in stepCommands)
            {
                var info = command.Info;

                // A command that marks a skip end, or the final command, returns the controller to
                // normal mode once its step finishes.
                if (info.SkipEndType != ScenarioSkipEndType.None || info.IsEnd)
                {
                    _executionMode = CommandExecutionMode.Normal;
                    break;
                }
            }
        }

        public void SwitchSkipMode()
        {
            if (IsEnd)
            {
                return;
            }

            _executionMode = CommandExecutionMode.Skip;
        }

        public ScenarioSkipEndType GetSkipEndType()
        {
            if (IsEnd)
            {
                return ScenarioSkipEndType.Last;
            }

            // Walks a copy of the index, so the look-ahead never moves execution.
            var index = _executionIndex;
            while (true)
            {
                // Follows the path ExecuteStep would take, including NextTag jumps, but has no
                // IsNull stop, so the answer can come from a later step.
                var info = _commands[++index].Info;
                if (info.SkipEndType != ScenarioSkipEndType.None)
                {
                    return info.SkipEndType;
                }

                if (info.IsEnd)
                {
                    return ScenarioSkipEndType.Last;
                }

                if (info.NextTag == null)
                {
                    continue;
                }

                // Landing on the tag position lets the next increment continue after the tag, as
                // in ExecuteStep.
                index = _tagIndices[info.NextTag];
            }
        }

        private static Dictionary<string, int> CreateTagIndices(ICommand[] commands)
        {
            var result = new Dictionary<string, int>();

            for (var i = 0; i < commands.Length; i++)
            {
                var tag = commands[i].Info.Tag;
                if (tag == null)
                {
                    continue;
                }

                // Add throws on a duplicate tag, so each tag must be unique within a scenario.
                result.Add(tag, i);
            }

            return result;
        }

        public void JumpToTag(string tag)
        {
            _executionIndex = _tagIndices[tag];
        }

        private static Type[] CreateCommandTypeTable()
        {
            // The array position is the command id read in CreateCommand. Null slots have no
            // command class.
            return new Type[]
            {
                typeof(BgmVolumeCommand),           //  0
                typeof(BgmPlayCommand),             //  1
                typeof(BgmStopCommand),             //  2
                typeof(BgmCrossFadeCommand),        //  3
                typeof(EnvSoundVolumeCommand),      //  4
                typeof(EnvSoundPlayCommand),        //  5
                typeof(EnvSoundStopCommand),        //  6
                typeof(VoiceCommand),               //  7
                typeof(SePlayCommand),              //  8
                typeof(SeStopCommand),              //  9
                typeof(BgCommand),                  // 10
                typeof(CharaCommand),               // 11
                typeof(EffectCommand),              // 12
                null,                               // 13
                null,                               // 14
                typeof(MessageCommand),             // 15
                typeof(TransitionConditionCommand), // 16
                typeof(FadeInBlackCommand),         // 17
                typeof(FadeOutBlackCommand),        // 18
                typeof(FadeInWhiteCommand),         // 19
                typeof(FadeOutWhiteCommand),        // 20
                null,                               // 21
                typeof(AnimationCommand),           // 22
                null,                               // 23
                typeof(MovieVolumeCommand),         // 24
                typeof(MoviePlayCommand),           // 25
                null,                               // 26
                typeof(BgShakeCommand),             // 27
                typeof(_3dCameraCommand),           // 28
                typeof(_3dObjectCommand),           // 29
                typeof(TextboxDisplayCommand),      // 30
                typeof(UiChangeCommand),            // 31
                typeof(ForcedEndCommand),           // 32
                typeof(TagRegisterCommand),         // 33
                typeof(TagJumpCommand),             // 34
                typeof(ChoicesCommand),             // 35
                typeof(NarrationCommand),           // 36
                typeof(SkipEndCommand),             // 37
                null,                               // 38
                null,                               // 39
                null,                               // 40
            };
        }
    }
}
