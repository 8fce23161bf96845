/*
 * Stops BGM through the sound manager, using the fade-out from the arguments or, when none was
 * given, the scenario default.
 */
namespace Wizard.ScenarioCommand
{
    // FadeOut機能付きでBGMを停止するコマンド
    public class BgmStopCommand : CommandBase
    {
        public BgmStopCommandArgs Args { get; }     // 引数

        public BgmStopCommand(CommandCtorParam param) : base(param, typeof(BgmStopCommandArgs))
        {
            this.Args = this.BaseArgs as BgmStopCommandArgs;
        }

        // 派生クラス独自の実行処理
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            // BGMを停止する
            this.StopBgm(this.Args.FadeOutTimeSec);
        }

        // BGMを停止する
        private void StopBgm(float? fadeOutTimeSec)
        {
            if (fadeOutTimeSec == null)
            {
                fadeOutTimeSec = ScenarioSystem.BgmStop_FadeOutTime;
            }
            // Null is passed as the first argument, so no track name is given.
            GameMgr.GetIns().GetSoundMgr().StopBGM(null, fadeOutTimeSec.Value);
        }
    }
}
