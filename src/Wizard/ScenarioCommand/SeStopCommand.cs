/*
 * Stops a sound effect by ID through ScenarioSystem.StopSe, using the fade-out from the arguments
 * or the scenario default. Nothing happens while skipping.
 */
namespace Wizard.ScenarioCommand
{
    // SEを停止するコマンド
    public class SeStopCommand : CommandBase
    {
        public SeStopCommandArgs Args { get; }    // 引数

        public SeStopCommand(CommandCtorParam param) : base(param, typeof(SeStopCommandArgs))
        {
            this.Args = this.BaseArgs as SeStopCommandArgs;
        }

        // 派生クラス独自の実行処理
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            // スキップ中でなければ、SEを停止する
            if (mode != CommandExecutionMode.Skip)
            {
                this.StopSe(this.Args.ID, this.Args.FadeOutTimeSec);
            }
        }

        // SEを停止する
        private void StopSe(string seName, float? fadeOutTimeSec)
        {
            // Only the fade-out is optional; the SE ID is passed on as given, with no lookup.
            if (fadeOutTimeSec == null)
            {
                fadeOutTimeSec = ScenarioSystem.SeStop_FadeOutTime;
            }
            ScenarioSystem.StopSe(seName, fadeOutTimeSec.Value);
        }
    }
}
