/*
 * Stops the BGM. The constructor only parses the arguments and copies the delay settings,
 * registering no resource. Execute passes the optional fade-out time to the BgmManager.
 */
namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// BGM停止コマンドを実行する
    /// </summary>
    public class BgmStopCommand : CommandBase
    {
        /// <summary>BGMコマンド引数</summary>
        private readonly BgmStopCommandArgs _args;

        public BgmStopCommand(CommandCtorParameter parameter) : base(parameter)
        {
            _args = new BgmStopCommandArgs(parameter.CommandArgDict);

            // 共通
            ExecutionDelayTime = _args.ExecutionDelayTime;
            IsCancelDelayExecution = _args.IsCancelDelayExecution;
        }

        public override void Execute(bool isSkip)
        {
            Player.ViewManager.BgmManager.Stop(_args.FadeOutTime);
        }
    }
}
