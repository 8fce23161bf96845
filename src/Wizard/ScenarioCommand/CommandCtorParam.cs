/*
 * Bundles the view, scenario, controller and parsed arguments into one object, so reflection can
 * call every command's single-parameter constructor with it.
 */
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    public class CommandCtorParam
    {
        public ScenarioUI ScenarioView { get; }
        public Scenario ScenarioSystem { get; }
        public CommandController CommandController { get; }
        public Dictionary<int, string> ArgDatas { get; }

        public CommandCtorParam(ScenarioUI view, Scenario system, CommandController controller, Dictionary<int, string> argDatas)
        {
            ScenarioView = view;
            ScenarioSystem = system;
            CommandController = controller;
            ArgDatas = argDatas;
        }
    }
}
