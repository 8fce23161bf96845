using System;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Resource
{
    /// <summary>
    /// バトルエフェクトのインスタンスを作る・破棄する部分
    /// </summary>
    public partial interface IBattleResourceMgr
    {

        /// <summary>再生の終わったエフェクトのインスタンスを破棄する</summary>
        void DestroyEffectBattleInstance(EffectBattle effect);
    }
}
