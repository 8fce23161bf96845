/*
 * Changes the BGM volume. The constructor parses the volume and delay settings and registers no
 * resource. Execute passes the volume straight to the BgmManager's SetVolume.
 */
namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// BGM音量コマンドを実行する
    /// </summary>
    public class BgmVolumeCommand : CommandBase
    {
        /// <summary>BGMコマンド引数</summary>
        private readonly BgmVolumeCommandArgs _args;

        public BgmVolumeCommand(CommandCtorParameter parameter) : base(parameter)
        {
            _args = new BgmVolumeCommandArgs(parameter.CommandArgDict);

            // 共通
            ExecutionDelayTime = _args.ExecutionDelayTime;
            IsCancelDelayExecution = _args.IsCancelDelayExecution;
        }

        public override void Execute(bool isSkip)
        {
            Player.ViewManager.BgmManager.SetVolume(_args.Volume);
        }
    }
}
