/*
 * An effect that does nothing but wait. Play ends it at once for a wait of zero or less, and each
 * later Update ends it once the base's ElapsedTime reaches the wait.
 */
using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 指定した秒数だけ待って終わる演出
    /// 時間は Update で渡される経過時間で数えるので、プレイヤーループのフレームに沿って進む。
    /// </summary>
    public class WaitVfx : VfxBase
    {
        private readonly float _waitTime;

        private WaitVfx(float waitTime)
        {
            _waitTime = waitTime;
        }

        /// <summary>
        /// 待ち時間が 0 以下なら再生と同時に終わる
        /// </summary>
        public override void Play()
        {
            base.Play();
            if (_waitTime <= 0f)
            {
                IsEnd = true;
            }
        }

        public override void Update(float dt, List<IEffectVfx> effectVfxList)
        {
            base.Update(dt, effectVfxList);
            // The test is >=, so a 0.5 s wait ends on the first frame where ElapsedTime is 0.5 or
            // more.
            if (ElapsedTime >= _waitTime)
            {
                IsEnd = true;
            }
        }

        public static WaitVfx Create(float waitTime)
        {
            return new WaitVfx(waitTime);
        }
    }
}
