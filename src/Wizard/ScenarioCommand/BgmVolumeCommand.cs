/*
 * Sets the BGM volume through ScenarioSystem.SetBgmVolume, using the value from the arguments. The
 * execution mode is ignored, so the change is applied even while skipping.
 */
namespace Wizard.ScenarioCommand
{
    // BGMの音量を変化させるコマンド
    public class BgmVolumeCommand : CommandBase
    {
        public BgmVolumeCommandArgs Args { get; }     // 引数

        public BgmVolumeCommand(CommandCtorParam param) : base(param, typeof(BgmVolumeCommandArgs))
        {
            this.Args = this.BaseArgs as BgmVolumeCommandArgs;
        }

        // 派生クラス独自の実行処理
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            this.SetVolume(this.Args.Volume);
        }

        // 音量を設定する
        private void SetVolume(float volume) { ScenarioSystem.SetBgmVolume(volume); }
    }
}
