/*
 * Fades the scenario view out to black over the duration given in the fade arguments.
 */
namespace Wizard.ScenarioCommand
{
    public class FadeOutBlackCommand : CommandBase
    {
        public FadeCommandArgs Args { get; }

        public FadeOutBlackCommand(CommandCtorParam param) : base(param, typeof(FadeCommandArgs))
        {
            Args = (FadeCommandArgs)BaseArgs;
        }

        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            FadeOut(mode, Args.TimeSec);
        }

        /// <summary>
        /// Skip mode passes 0 instead of the duration, so the fade completes at once.
        /// </summary>
        private void FadeOut(CommandExecutionMode mode, float timeSec)
            => ScenarioView.FadeOut_Black(mode == CommandExecutionMode.Skip ? 0f : timeSec);
    }
}
