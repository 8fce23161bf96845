/*
 * Builds a BGM play command. The constructor resolves the definition ID to a file name through the
 * master data and registers a BgmHandle for it as a resource. Execute plays that resource from the
 * parsed start time, with the optional fade-in.
 */
using Wizard.Scenario2.MasterData;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// BGM再生コマンドを実行する。
    /// </summary>
    public class BgmPlayCommand : CommandBase
    {
        /// <summary>BGMコマンド引数</summary>
        private readonly BgmPlayCommandArgs _args;
        /// <summary>BGMの再生ハンドラー</summary>
        private readonly BgmHandle _handle;

        public BgmPlayCommand(CommandCtorParameter parameter) : base(parameter)
        {
            _args = new BgmPlayCommandArgs(parameter.CommandArgDict);

            // BGM設定取得
            BgmDefineData defineData = Player.MasterDataManager.IndividualParamMasterData.GetBgmDefineData(_args.DefineId);
            _handle = new BgmHandle(defineData.FileName);

            // 共通
            ExecutionDelayTime = _args.ExecutionDelayTime;
            IsCancelDelayExecution = _args.IsCancelDelayExecution;
            ResourceHandles.Add(_handle);
        }

        public override void Execute(bool isSkip)
        {
            // FadeInTime arrives as null when key 2 was absent, and StartTime as 0 when key 1 was
            // absent.
            Player.ViewManager.BgmManager.Play(_handle.ResourceId, _args.StartTime, _args.FadeInTime);
        }
    }
}
