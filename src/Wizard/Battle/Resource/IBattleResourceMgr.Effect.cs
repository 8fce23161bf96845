using System;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Resource
{
    /// <summary>
    /// バトルエフェクトのインスタンスを作る・破棄する部分
    /// </summary>
    public partial interface IBattleResourceMgr
    {
        /// <summary>バトルエフェクトを読み込んでインスタンスを作り、loadEndCallback に渡す</summary>
        VfxBase LoadAndCreateEffectBattleInstance(string objectPath, EffectMgr.EngineType engineType, string sePath, Action<EffectBattle> loadEndCallback);

        /// <summary>再生の終わったエフェクトのインスタンスを破棄する</summary>
        void DestroyEffectBattleInstance(EffectBattle effect);
    }
}
