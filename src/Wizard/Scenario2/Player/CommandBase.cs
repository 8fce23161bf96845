/*
 * Abstract base for scenario commands: it holds the command's position, timing, jump and tag data,
 * message, choice and log data, and the resource handles it needs. Subclasses fill these through
 * protected setters and implement Execute. By default a command can execute only once every handle
 * in ResourceHandles reports loaded.
 */
using Cute;
using System.Collections.Generic;
using System.Linq;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
    public abstract class CommandBase : ICommand
    {
        public int Index { get; }

        public float ExecutionDelayTime { get; protected set; }

        public bool IsCancelDelayExecution { get; protected set; }

        public abstract void Execute(bool isSkip);

        public bool IsNull { get; protected set; }

        public bool IsEnd { get; set; }

        public string Tag { get; protected set; }

        public string JumpDestinationTag { get; protected set; }

        public float TransitionWaitTime { get; protected set; }

        public float AdditionalReverberationTime { get; protected set; }

        public SkipEndTiming SkipEndTiming { get; protected set; }

        public System.Action OnLoadResource { get; protected set; }

        public List<IResourceHandle> ResourceHandles { get; } = new List<IResourceHandle>();

        /// <summary>
        /// All is true for an empty list, so a command with no resource handles counts as loaded at
        /// once.
        /// </summary>
        public bool IsLoadedResource => ResourceHandles.All(x => x.IsLoaded);

        /// <summary>
        /// Subclasses may override this to add their own conditions; the base only waits for
        /// resources.
        /// </summary>
        public virtual bool CanExecute => IsLoadedResource;

        public IMessageWindowData MessageWindowData { get; protected set; }

        public string MessageTextId { get; protected set; }

        public string MessageCharacterId { get; protected set; }

        public ChoiceData ChoiceData { get; protected set; }

        public IMessageLogData MessageLogData { get; protected set; }

        public string MessageLogVoiceId { get; protected set; }

        public string ChoiceLogText { get; protected set; }

        protected Player Player { get; }

        /// <summary>
        /// This constructor leaves Player null, so subclasses built through it must not use Player.
        /// </summary>
        public CommandBase(int index)
        {
            Index = index;
        }

        public CommandBase(CommandCtorParameter parameter)
        {
            Index = parameter.Index;
            Player = parameter.Player;
        }
    }
}
