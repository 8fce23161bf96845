/*
 * Gates every battle asset and effect load behind a one-way switch. Until EnableLoadResouce is
 * called, each load override skips the base loader and returns the shared NullVfx instance. After
 * that call, each override passes its arguments straight through to BattleResourceMgr.
 */
using Cute;
using Wizard.Battle.View.Vfx;
using System;

namespace Wizard.Battle.Resource
{
    public class RecoveryBattleResourceMgr : BattleResourceMgr
    {
        /// <summary>
        /// Starts false and is only ever set to true, so loading stays enabled for the rest of this
        /// instance's life once switched on.
        /// </summary>
        private bool _enable = false;

        public override VfxBase LoadAsset(string path, ResourcesManager.AssetLoadPathType pathType, Action action)
        {
            if (_enable)
            {
                return base.LoadAsset(path, pathType, action);
            }
            return NullVfx.GetInstance();
        }

        public override VfxBase LoadAsset(string fullPath, Action action)
        {
            if (_enable)
            {
                return base.LoadAsset(fullPath, action);
            }
            return NullVfx.GetInstance();
        }
        
        public override VfxBase LoadEffectBattle(string objectFullPath, string objectPath, string sePath)
        {
            if (_enable)
            {
                return base.LoadEffectBattle(objectFullPath, objectPath, sePath);
            }
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// While disabled, the base is not called and this method never invokes loadEndCallback.
        /// </summary>
        public override VfxBase LoadAndCreateEffectBattleInstance(string objectPath, EffectMgr.EngineType engineType, string sePath, Action<EffectBattle> loadEndCallback)
        {
            if (_enable)
            {
                return base.LoadAndCreateEffectBattleInstance(objectPath, engineType, sePath, loadEndCallback);
            }
            return NullVfx.GetInstance();
        }

        public void EnableLoadResouce()
        {
            _enable = true;
        }
    }
}
