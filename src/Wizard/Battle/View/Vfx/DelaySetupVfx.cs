/*
 * Wraps a vfx that is only created when Play runs, so its factory can read data that arrives after
 * construction. IsEnd stays false until Play has built the inner vfx and that vfx has ended.
 * Update forwards to the inner vfx once it exists.
 */
using System;
using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// スペルチャージアップ時物理アクションで使用
    /// アクションで使用するエフェクト、秒数をパケットでもらい、それを使って演出を再生したいため、時間差でvfxを起動させるクラス
    /// </summary>
    public class DelaySetupVfx : VfxBase
    {
        private readonly Func<VfxBase> _createVfx; 
        private VfxBase _vfx;

        public override bool IsEnd => _vfx != null && _vfx.IsEnd;
        public DelaySetupVfx(Func<VfxBase> createVfx)
        {
            _createVfx = createVfx;
        }
        
        public override void Update(float dt, List<IEffectVfx> effectVfxList)
        {
            base.Update(dt, effectVfxList);
            if (_vfx == null)
            {
                return;
            }
            _vfx.Update(dt,effectVfxList);
        }

        public override void Play()
        {
            base.Play();
            _vfx = _createVfx(); 
            _vfx.Play();
        }
    }
}
