/*
 * Plays a sound effect through ScenarioSystem.PlaySe, unless the scenario is skipping, in which
 * case nothing happens.
 */
namespace Wizard.ScenarioCommand
{
    // FadeIn機能付きでSEを再生するコマンド
    public class SePlayCommand : CommandBase
    {
        public SePlayCommandArgs Args { get; }    // 引数

        public SePlayCommand(CommandCtorParam param) : base(param, typeof(SePlayCommandArgs))
        {
            this.Args = this.BaseArgs as SePlayCommandArgs;
        }

        // 派生クラス独自の実行処理
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            // スキップ中でなければ、SEを再生する
            if (mode != CommandExecutionMode.Skip)
            {
                this.PlaySe(this.Args.ID, this.Args.FadeInTimeSec, this.Args.StartTimeSec);
            }
        }

        // SEを再生する
        private void PlaySe(string seName, float fadeInTimeSec, float startTimeSec)
        {
            // Unlike the BGM and environment commands, the ID is passed through unchanged with no
            // name lookup. The fade-in is never null, so no default is chosen here.
            ScenarioSystem.PlaySe(seName, fadeInTimeSec, startTimeSec);
        }
    }
}
