/*
 * Plays a background shake described by master data. Only the data id and the delay settings are
 * kept at construction, and the shake data is looked up when Execute runs. During a skip only
 * looping shakes are played, so a looping shake is still running after the skip.
 */
namespace Wizard.Scenario2.Player
{
    public class BackgroundShakeCommand : CommandBase
    {
        private readonly BackgroundShakeCommandArgs _args;

        public BackgroundShakeCommand(CommandCtorParameter parameter) : base(parameter)
        {
            _args = new BackgroundShakeCommandArgs(parameter.CommandArgDict);

            ExecutionDelayTime = _args.ExecutionDelayTime;
            IsCancelDelayExecution = _args.IsCancelDelayExecution;
        }

        public override void Execute(bool isSkip)
        {
            var data = Player.MasterDataManager.BackgroundShakeParamMasterData.GetData(_args.DataId);

            // シーンスキップでループではないエフェクトなら再生しない
            if (!isSkip || data.IsLoop)
            {
                Player.ViewManager.SceneManager.BackgroundShakeManager.Play(data);
            }
        }
    }
}
