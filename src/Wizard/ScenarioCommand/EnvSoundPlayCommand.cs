/*
 * Plays an environment sound. The ID is looked up in ScenarioSystem.EnvSoundList to get the sound
 * name, which the sound manager plays with a fade-in and a start offset. Unlike BGM, the default
 * fade-in does not depend on the start offset.
 */
namespace Wizard.ScenarioCommand
{
    // FadeIn機能付きで環境音を再生するコマンド
    public class EnvSoundPlayCommand : CommandBase
    {
        public EnvSoundPlayCommandArgs Args { get; }    // 引数

        public EnvSoundPlayCommand(CommandCtorParam param) : base(param, typeof(EnvSoundPlayCommandArgs))
        {
            this.Args = this.BaseArgs as EnvSoundPlayCommandArgs;
        }

        // 派生クラス独自の実行処理
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            // 指定の環境音を再生する
            string envSoundName = this.GetEnvSoundName(this.Args.ID);
            this.PlayEnvSound(envSoundName, this.Args.FadeInTimeSec, this.Args.StartTimeSec);
        }

        // 環境音のIDと環境音名の対応リストから環境音名を返す
        private string GetEnvSoundName(string id) { return ScenarioSystem.EnvSoundList[id]; }

        // 環境音を再生する
        private void PlayEnvSound(string envSoundName, float? fadeInTimeSec, float startTimeSec)
        {
            // A missing fade-in falls back to one fixed default. Example: a StartTimeSec of 1.5
            // with no fade-in plays from 1500 ms with EnvSoundPlay_FadeInTime.
            if (fadeInTimeSec == null)
            {
                fadeInTimeSec = ScenarioSystem.EnvSoundPlay_FadeInTime;
            }
            GameMgr.GetIns().GetSoundMgr().PlayEnvSound(envSoundName, fadeInTimeSec.Value, (long)(startTimeSec * 1000));    // ミリ秒単位の時間に変換
        }
    }
}
