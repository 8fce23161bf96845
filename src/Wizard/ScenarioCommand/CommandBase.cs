/*
 * Base for all scenario commands. The constructor stores the shared view, scenario and controller,
 * and builds the typed argument object by reflection. Execute passes the subclass's work to the
 * scenario together with the delay settings from the arguments.
 */
using System;

namespace Wizard.ScenarioCommand
{
    public abstract class CommandBase : ICommand
    {
        public CommandInfo Info { get; } = new CommandInfo();
        protected ScenarioUI ScenarioView { get; }
        protected Scenario ScenarioSystem { get; }
        protected CommandController CommandController { get; }
        protected CommandArgsBase BaseArgs { get; }

        public CommandBase() { }

        public CommandBase(CommandCtorParam param, Type argsType)
        {
            ScenarioView = param.ScenarioView;
            ScenarioSystem = param.ScenarioSystem;
            CommandController = param.CommandController;

            // This calls the argsType constructor that takes the argument dictionary, so each args
            // class must declare one.
            BaseArgs = (CommandArgsBase)Activator.CreateInstance(argsType, param.ArgDatas);
        }

        public void Execute(CommandExecutionMode mode)
        {
            ScenarioSystem.Exec(
                BaseArgs.DelayTimeSec,
                () => DerivedExecute(mode),
                BaseArgs.IsCancelDelayExec);
        }

        protected abstract void DerivedExecute(CommandExecutionMode mode);
    }
}
