using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// Builds the scenario's commands from the command rows of its individual param master and
    /// walks them in groups. A group is the run of commands up to and including the next empty
    /// row (a NullCommand); a tag jump in a group continues the walk after the tagged command.
    /// </summary>
    public class CommandManager
    {
        /// <summary>
        /// Command ids in column 0 of a command row index this table, in the order of
        /// ScenarioFormat.SETTING_TYPE; null slots are setting types this player does not use.
        /// </summary>
        private static readonly Type[] COMMAND_TYPE_TABLE =
        {
            typeof(BgmVolumeCommand),            //  0
            typeof(BgmPlayCommand),              //  1
            typeof(BgmStopCommand),              //  2
            typeof(BgmCrossFadeCommand),         //  3
            null,                                //  4
            null,                                //  5
            null,                                //  6
            typeof(VoicePlayCommand),            //  7
            typeof(SePlayCommand),               //  8
            typeof(SeStopCommand),               //  9
            typeof(BackgroundCommand),           // 10
            typeof(CharacterCommand),            // 11
            typeof(CharacterEffectCommand),      // 12
            null,                                // 13
            null,                                // 14
            typeof(MessageCommand),              // 15
            typeof(TransitionConditionCommand),  // 16
            null,                                // 17
            null,                                // 18
            null,                                // 19
            typeof(FadeOutWhiteCommand),         // 20
            typeof(BackgroundStagingCommand),    // 21
            typeof(AnimationCommand),            // 22
            null,                                // 23
            typeof(MovieVolumeCommand),          // 24
            typeof(MoviePlayCommand),            // 25
            null,                                // 26
            typeof(BackgroundShakeCommand),      // 27
            typeof(_3dCameraCommand),            // 28
            typeof(_3dEffectCommand),            // 29
            typeof(MessageWindowShowCommand),    // 30
            typeof(ViewChangeCommand),           // 31
            typeof(ForceFinishCommand),          // 32
            typeof(TagRegisterCommand),          // 33
            typeof(TagJumpCommand),              // 34
            typeof(ChoiceCommand),               // 35
            typeof(NarrationCommand),            // 36
            typeof(SkipEndCommand),              // 37
            null,                                // 38
            null,                                // 39
            typeof(ReverberationTimeAddCommand), // 40
        };

        private readonly ICommand[] _commands;

        private readonly Dictionary<string, int> _tagIndices;

        public IReadOnlyList<ICommand> Commands => _commands;

        public ICommand FirstCommand => (_commands.Length > 0) ? _commands[0] : null;

        /// <summary>
        /// The longest additional reverberation that a command of the script asks for.
        /// </summary>
        public float AdditionalReverberationTime { get; }

        /// <summary>
        /// True when a skip can stop before the end, so a skip may jump past unloaded commands.
        /// </summary>
        public bool ExistsHalfwaySkipEndTiming { get; }

        public CommandManager(Player player)
        {
            var commandDatas = player.MasterDataManager.IndividualParamMasterData.CommandDatas;

            _commands = new ICommand[commandDatas.Count];
            for (var i = 0; i < commandDatas.Count; i++)
            {
                _commands[i] = CreateCommand(i, commandDatas[i], player);
            }

            // The last command ends the scenario.
            if (_commands.Length > 0)
            {
                _commands[_commands.Length - 1].IsEnd = true;
            }

            _tagIndices = new Dictionary<string, int>();
            for (var i = 0; i < _commands.Length; i++)
            {
                if (_commands[i].Tag != null)
                {
                    _tagIndices.Add(_commands[i].Tag, i);
                }
            }

            AdditionalReverberationTime = _commands.Select(x => x.AdditionalReverberationTime).DefaultIfEmpty(0.0f).Max();
            ExistsHalfwaySkipEndTiming = _commands.Any(x => x.SkipEndTiming != SkipEndTiming.None);
        }

        /// <summary>
        /// A row is the command id followed by pairs of argument number and value, e.g.
        /// "15,0,A,1,B" is command 15 with argument 0 = A and argument 1 = B. Empty cells after the
        /// last pair are ignored.
        /// </summary>
        private static ICommand CreateCommand(int index, string[] commandData, Player player)
        {
            if (commandData == null)
            {
                return new NullCommand(index);
            }

            var values = commandData.Reverse().SkipWhile(string.IsNullOrEmpty).Reverse().ToArray();
            var commandId = int.Parse(values[0]);

            var argDict = new Dictionary<int, string>();
            for (var i = 1; i + 1 < values.Length; i += 2)
            {
                argDict.Add(int.Parse(values[i]), values[i + 1]);
            }

            var type = (commandId < COMMAND_TYPE_TABLE.Length) ? COMMAND_TYPE_TABLE[commandId] : null;
            if (type == null)
            {
                throw new ArgumentOutOfRangeException(nameof(commandData), $"Unknown scenario command id {commandId} at row {index}");
            }

            var parameter = new CommandCtorParameter(index, argDict, player);
            return (ICommand)Activator.CreateInstance(type, parameter);
        }

        public ICommand GetTagCommand(string tag)
        {
            return _commands[_tagIndices[tag]];
        }

        /// <summary>
        /// The group starting at command; nextCommand is the first command of the group after it,
        /// or null when the group reaches the end of the scenario.
        /// </summary>
        public IReadOnlyList<ICommand> GetCommandGroup(ICommand command, out ICommand nextCommand)
        {
            var group = new List<ICommand>();
            var index = command.Index;

            while (true)
            {
                var current = _commands[index];
                group.Add(current);

                if (current.IsEnd)
                {
                    nextCommand = null;
                    break;
                }

                if (current.JumpDestinationTag != null)
                {
                    index = _tagIndices[current.JumpDestinationTag];
                }

                index++;

                if (index >= _commands.Length)
                {
                    nextCommand = null;
                    break;
                }

                if (current.IsNull)
                {
                    nextCommand = _commands[index];
                    break;
                }
            }

            return group;
        }

        /// <summary>
        /// Up to num groups in row order for loading; tag jumps are not followed so every command
        /// is loaded once.
        /// </summary>
        public IReadOnlyList<ICommand> GetCommandGroups(ICommand command, int num, out ICommand nextCommand)
        {
            var result = new List<ICommand>();
            var index = command.Index;
            var groupCount = 0;

            while (index < _commands.Length && groupCount < num)
            {
                var current = _commands[index++];
                result.Add(current);

                if (current.IsNull)
                {
                    groupCount++;
                }
            }

            nextCommand = (index < _commands.Length) ? _commands[index] : null;
            return result;
        }

        /// <summary>
        /// Where a skip from command would stop: the first skip end point on the way, following
        /// tag jumps, or the scenario end.
        /// </summary>
        public SkipEndTiming FindSkipEndTiming(ICommand command)
        {
            if (command == null)
            {
                return SkipEndTiming.ScenarioEnd;
            }

            var index = command.Index;

            while (index < _commands.Length)
            {
                var current = _commands[index];

                if (current.SkipEndTiming != SkipEndTiming.None)
                {
                    return current.SkipEndTiming;
                }

                if (current.IsEnd)
                {
                    break;
                }

                index = (current.JumpDestinationTag != null) ? _tagIndices[current.JumpDestinationTag] + 1 : index + 1;
            }

            return SkipEndTiming.ScenarioEnd;
        }
    }
}
