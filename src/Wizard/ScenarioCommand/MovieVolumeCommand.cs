/*
 * Sets the movie volume on the sound manager from the parsed argument.
 */
namespace Wizard.ScenarioCommand
{
    public class MovieVolumeCommand : CommandBase
    {
        public MovieVolumeCommandArgs Args { get; }

        public MovieVolumeCommand(CommandCtorParam param) : base(param, typeof(MovieVolumeCommandArgs))
        {
            Args = (MovieVolumeCommandArgs)BaseArgs;
        }

        /// <summary>
        /// Runs in skip mode as well, so skipping still applies the volume.
        /// </summary>
        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            SetVolume(Args.Volume);
        }

        private void SetVolume(float volume)
        {
            GameMgr.GetIns().GetSoundMgr().SetMovieVolume(volume);
        }
    }
}
