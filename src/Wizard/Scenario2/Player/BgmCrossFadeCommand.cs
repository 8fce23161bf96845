/*
 * Builds a BGM cross-fade command. The constructor looks up the BGM definition by ID in the master
 * data and wraps its file name in a BgmHandle registered as a resource. Execute then asks the
 * BgmManager to cross-fade to that handle's resource ID using the parsed start and fade times.
 */
using Wizard.Scenario2.MasterData;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// BGMクロスフェードコマンドを実行する。
    /// </summary>
    public class BgmCrossFadeCommand : CommandBase
    {
        /// <summary>BGMコマンド引数</summary>
        private readonly BgmCrossFadeCommandArgs _args;
        /// <summary>BGMの再生ハンドラー</summary>
        private readonly BgmHandle _handle;

        public BgmCrossFadeCommand(CommandCtorParameter parameter) : base(parameter)
        {
            _args = new BgmCrossFadeCommandArgs(parameter.CommandArgDict);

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
            // Fade times that the script left out reach CrossFade as null rather than 0.
            Player.ViewManager.BgmManager.CrossFade(_handle.ResourceId, _args.StartTime, _args.FadeOutTime, _args.FadeInTime);
        }
    }
}
