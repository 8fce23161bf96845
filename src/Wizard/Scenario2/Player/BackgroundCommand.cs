/*
 * Sets the scene background from a background define id, switches background staging and can
 * change the camera clear color. The constructor turns the id, through master data, into back and
 * front image handles and a staging object, and registers their resource handles with the base
 * command so they can be loaded ahead of time. Execute then applies the background, the staging
 * and the clear color in that order, and each step does nothing when its input was not given.
 */
using System.Collections.Generic;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
    public class BackgroundCommand : CommandBase
    {
        private readonly BackgroundCommandArgs _args;
        private readonly BackgroundHandle _backHandle;
        private readonly BackgroundHandle _frontHandle;
        private readonly BackgroundStagingBase _staging;

        public BackgroundCommand(CommandCtorParameter parameter) : base(parameter)
        {
            _args = new BackgroundCommandArgs(parameter.CommandArgDict);

            // リソースハンドル
            if (_args.DefineId != null)
            {
                // Without a define id no lookup is made and the handles and staging stay null, so
                // Execute changes only the clear color.
                var backgroundDefineData = Player.MasterDataManager.IndividualParamMasterData.GetBackgroundDefineData(_args.DefineId);

                var backName = backgroundDefineData.BackFileName;
                if (backName != null)
                {
                    _backHandle = new BackgroundHandle(backName);
                    ResourceHandles.Add(_backHandle);
                }

                var frontName = backgroundDefineData.FrontFileName;
                if (frontName != null)
                {
                    _frontHandle = new BackgroundHandle(frontName);
                    ResourceHandles.Add(_frontHandle);
                }

                // 背景配置
                var stagingManager = Player.ViewManager.SceneManager.BackgroundStagingManager;
                // Staging is chosen by the back image name rather than by the define id.
                _staging = stagingManager.CreateOrGetStagingByImageName(backName);
                ResourceHandles.AddRange(_staging.ResourceHandles);
            }

            // 実行遅延時間
            ExecutionDelayTime = _args.ExecutionDelayTime;
            IsCancelDelayExecution = _args.IsCancelDelayExecution;
        }

        public override void Execute(bool isSkip)
        {
            // isSkip is ignored here, so the background, staging and color are applied even while
            // skipping.
            SetBackground(Player.ViewManager.SceneManager.BackgroundManager, _args.DefineId, _backHandle, _frontHandle);
            SetBackgroundStaging(Player.ViewManager.SceneManager.BackgroundStagingManager, _staging);
            SetCameraClearColor(Player.ViewManager.CameraManager, _args.R, _args.G, _args.B);
        }

        private static void SetBackground(
            BackgroundManager backgroundManager, 
            string defineId,
            BackgroundHandle backHandle, 
            BackgroundHandle frontHandle)
        {
            if (defineId != null)
            {
                backgroundManager.SetBackground(backHandle, frontHandle);
            }
        }

        private static void SetBackgroundStaging(
            BackgroundStagingManager stagingManager,
            BackgroundStagingBase staging)
        {
            if (staging != null)
            {
                stagingManager.ChangeStagingByBackgroundCommand(staging);
            }
        }

        private static void SetCameraClearColor(
            CameraManager cameraManager, 
            float? r,
            float? g, 
            float? b)
        {
            // Only the channels given as arguments change. With only R = 0.5, the current color
            // keeps its other channels and only r becomes 0.5; with no channel given, the clear
            // color is left as it is.
            if (r != null || g != null || b != null)
            {
                var color = cameraManager.ClearColor;
                if (r != null)
                {
                    color.r = r.Value;
                }
                if (g != null)
                {
                    color.g = g.Value;
                }
                if (b != null)
                {
                    color.b = b.Value;
                }

                cameraManager.ClearColor = color;
            }
        }
    }
}
