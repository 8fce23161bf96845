/*
 * Starts a background swing from a scenario command. The command's ID selects a SwingBgData entry
 * in ScenarioSystem.SwingBgDataList, and the background's swing runs on the scenario system's
 * timer manager.
 */
using System.Collections.Generic;
using Wizard.ScenarioData;
using ScenarioFormat = Wizard.ScenarioFormat;

namespace Wizard.ScenarioCommand
{
    public class BgShakeCommand : CommandBase
    {
        public BgShakeCommandArgs Args { get; }

        public BgShakeCommand(CommandCtorParam param) : base(param, typeof(BgShakeCommandArgs))
        {
            Args = (BgShakeCommandArgs)BaseArgs;
        }

        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            ShakeBg(Args.ID);
        }

        private void ShakeBg(string id)
        {
            var swingBgDataList = ScenarioSystem.SwingBgDataList;
            // The ID is used as the lookup key into SwingBgDataList.
            ScenarioView.Background.StartSwing(swingBgDataList[id], ScenarioSystem.TimerMgr);
        }
    }

    public class BgShakeCommandArgs : CommandArgsBase
    {
        public string ID { get; private set; }

        public BgShakeCommandArgs(Dictionary<int, string> argDatas)
        {
            // This command's only own argument is the swing ID. The delay time and the cancel flag
            // follow it, as in the other scenario commands.
            var setters = new System.Action<string>[]
            {
                value => ID = value,

                value => SetDelayTime(value),
                value => SetIsCancelDelayExec(value),
            };

            SetArgs(setters, argDatas);
        }
    }
}
