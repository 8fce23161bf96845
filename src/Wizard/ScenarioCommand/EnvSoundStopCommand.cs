/*
 * Stops one environment sound. Its name comes from looking up the ID in
 * ScenarioSystem.EnvSoundList, and the fade-out comes from the arguments or, when none was given,
 * the scenario default.
 */
namespace Wizard.ScenarioCommand
{
    // FadeOut機能付きで環境音を停止するコマンド
    public class EnvSoundStopCommand : CommandBase
    {
        public EnvSoundStopCommandArgs Args { get; }     // 引数

        public EnvSoundStopCommand(CommandCtorParam param) : base(param, typeof(EnvSoundStopCommandArgs))
        {
            this.Args = this.BaseArgs as EnvSoundStopCommandArgs;
        }

        // 派生クラス独自の実行処理
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            // 環境音を停止する
            string envSoundName = this.GetEnvSoundName(this.Args.ID);
            this.StopEnvSound(envSoundName, this.Args.FadeOutTimeSec);
        }

        // 環境音のIDと環境音名の対応リストから環境音名を返す
        private string GetEnvSoundName(string id) { return ScenarioSystem.EnvSoundList[id]; }

        // 環境音を停止する
        private void StopEnvSound(string envSoundName, float? fadeOutTimeSec)
        {
            if (fadeOutTimeSec == null)
            {
                fadeOutTimeSec = ScenarioSystem.EnvSoundStop_FadeOutTime;
            }
            // The sound name is passed here, unlike BgmStopCommand, which passes null. The third
            // argument is false.
            GameMgr.GetIns().GetSoundMgr().StopEnvSound(envSoundName, fadeOutTimeSec.Value, false);
        }
    }
}
