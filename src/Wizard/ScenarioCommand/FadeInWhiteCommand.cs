/*
 * Fades the scenario view in from white over the duration given in the fade arguments.
 */
namespace Wizard.ScenarioCommand
{
    public class FadeInWhiteCommand : CommandBase
    {

        public FadeCommandArgs Args { get; }

        public FadeInWhiteCommand(CommandCtorParam param) : base(param, typeof(FadeCommandArgs))
        {
            Args = (FadeCommandArgs)BaseArgs;
        }

        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            FadeIn(mode, Args.TimeSec);
        }

        /// <summary>
        /// Skip mode passes 0, so the fade completes at once.
        /// </summary>
        private void FadeIn(CommandExecutionMode mode, float timeSec)
            => ScenarioView.FadeIn_White(mode == CommandExecutionMode.Skip ? 0f : timeSec);
    }
}
