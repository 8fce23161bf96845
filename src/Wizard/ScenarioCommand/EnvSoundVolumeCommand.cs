/*
 * Sets the environment sound volume through ScenarioSystem.SetEnvSoundVolume. The execution mode
 * is ignored, so the change also happens while skipping.
 */
namespace Wizard.ScenarioCommand
{
    // 環境音の音量を変化させるコマンド
    public class EnvSoundVolumeCommand : CommandBase
    {
        public EnvSoundVolumeCommandArgs Args { get; }     // 引数

        public EnvSoundVolumeCommand(CommandCtorParam param) : base(param, typeof(EnvSoundVolumeCommandArgs))
        {
            this.Args = this.BaseArgs as EnvSoundVolumeCommandArgs;
        }

        // 派生クラス独自の実行処理
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            this.SetVolume(this.Args.Volume);
        }

        // 音量を設定する
        private void SetVolume(float volume) { ScenarioSystem.SetEnvSoundVolume(volume); }
    }
}
