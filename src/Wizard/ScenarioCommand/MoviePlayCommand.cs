/*
 * In normal mode, plays a movie with subtitles. In skip mode, calls the scenario's movie-end
 * handler straight away, so the flow continues as if the movie had ended.
 */
using static Cute.Toolbox;

namespace Wizard.ScenarioCommand
{
    public class MoviePlayCommand : CommandBase
    {
        public MoviePlayCommandArgs Args { get; }

        public MoviePlayCommand(CommandCtorParam param) : base(param, typeof(MoviePlayCommandArgs))
        {
            Args = (MoviePlayCommandArgs)BaseArgs;
        }

        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            if (mode != CommandExecutionMode.Skip)
            {
                PlayMovie(Args.ID);
                return;
            }

            ScenarioSystem.OnEndPlayMovie();
        }

        private void PlayMovie(string id)
        {
            // Registers the scenario's handler as the end callback before starting playback.
            MovieManager.SetCallbackEnd(ScenarioSystem.OnEndPlayMovie);
            MovieManager.PlayWithSubtitles(ScenarioSystem.MovieSubtitlesList[id]);

            // スリープ無効
            UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
            // ダウンロード停止
            ResourcesManager.RequestDownloadStopForMovie();
        }
    }
}
