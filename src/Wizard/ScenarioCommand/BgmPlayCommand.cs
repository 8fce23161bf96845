/*
 * Plays a BGM track. The ID from the arguments is looked up in ScenarioSystem.BgmList to get the
 * track name, which is passed to the sound manager with a fade-in time and a start offset.
 */
namespace Wizard.ScenarioCommand
{
    // FadeIn機能付きでBGMを再生するコマンド
    public class BgmPlayCommand : CommandBase
    {
        public BgmPlayCommandArgs Args { get; }     // 引数

        public BgmPlayCommand(CommandCtorParam param) : base(param, typeof(BgmPlayCommandArgs))
        {
            this.Args = this.BaseArgs as BgmPlayCommandArgs;
        }

        // 派生クラス独自の実行処理
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            // 指定のBGMを再生する
            string bgmName = this.GetBgmName(this.Args.ID);
            this.PlayBgm(bgmName, this.Args.FadeInTimeSec, this.Args.StartTimeSec);
        }

        // BGMのIDとBGM名の対応リストからBGM名を返す
        private string GetBgmName(string id) { return ScenarioSystem.BgmList[id]; }

        // BGMを再生する
        private void PlayBgm(string bgmName, float? fadeInTimeSec, float startTimeSec)
        {
            // When no fade-in is given, the default depends on where playback begins: a start of 0
            // s uses the start-of-track default, and any other start uses the mid-track default.
            if (fadeInTimeSec == null)
            {
                fadeInTimeSec = (startTimeSec == 0) ? ScenarioSystem.BgmPlayTop_FadeInTime : ScenarioSystem.BgmPlayMiddle_FadeInTime;
            }
            // Example: a StartTimeSec of 2.5 becomes 2500 ms. The cast drops any fraction of a
            // millisecond.
            GameMgr.GetIns().GetSoundMgr().PlayBGM(bgmName, fadeInTimeSec.Value, (long)(startTimeSec * 1000));    // ミリ秒単位の時間に変換
        }
    }
}
