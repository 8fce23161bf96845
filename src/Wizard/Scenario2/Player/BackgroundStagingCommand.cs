/*
 * Builds a background staging command. The constructor parses the argument dictionary and asks the
 * scene's BackgroundStagingManager to create or fetch the staging for the prefab name. It then
 * copies that staging's resource handles and the delay settings onto the command base. Execute
 * later hands the same staging object back to the manager to switch to it.
 */
using System.Collections.Generic;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
    /// <summary>
    /// アビサル背景演出設定コマンドを実行する。
    /// </summary>
    public class BackgroundStagingCommand : CommandBase
    {
        /// <summary>アビサル背景演出設定コマンド引数</summary>
        private readonly BackgroundStagingCommandArgs _args;
        /// <summary>アビサル背景演出</summary>
        private readonly BackgroundStagingBase _staging;

        public BackgroundStagingCommand(CommandCtorParameter parameter) : base(parameter)
        {
            _args = new BackgroundStagingCommandArgs(parameter.CommandArgDict);

            // アビサル背景演出生成
            var backgroundStagingManager = Player.ViewManager.SceneManager.BackgroundStagingManager;
            _staging = backgroundStagingManager.CreateOrGetStagingByPrefabName(_args.PrefabName);

            // 共通
            ExecutionDelayTime = _args.ExecutionDelayTime;
            IsCancelDelayExecution = _args.IsCancelDelayExecution;
            // Every handle of the staging is appended, not a single one, so all of its resources
            // are listed with the command.
            ResourceHandles.AddRange(_staging.ResourceHandles);
        }

        public override void Execute(bool isSkip)
        {
            Player.ViewManager.SceneManager.BackgroundStagingManager.ChangeStagingByStagingCommand(_staging);
        }
    }
}
