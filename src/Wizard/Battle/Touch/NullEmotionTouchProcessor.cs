/*
 * Stands in for the emotion touch handling with a processor that does nothing. Each step returns
 * the shared empty vfx, End hands back no follow-on processor, and CheckIsEnd reports finished at
 * once.
 */
namespace Wizard.Battle.Touch
{
    using Wizard.Battle.Player.Emotion;
    using Wizard.Battle.Resource;
    using Wizard.Battle.View.Vfx;
    using UnityEngine;

    /// <summary>
    /// 感情タッチ処理を行わない場合に使われるもの
    /// </summary>
    public class NullEmotionTouchProcessor : EmotionTouchProcessor
    {
        /// <summary>
        /// Forwards everything to the base class with the emotion detail touch turned off.
        /// </summary>
        public NullEmotionTouchProcessor(
            IPlayerEmotion emotion,
            IBattleResourceMgr resourceMgr,
            TouchControl touchControl,
            InputMgr inputMgr,
            VfxMgr emotionVfxMgr) : base(emotion, resourceMgr, touchControl, inputMgr, emotionVfxMgr, isUseEmotionDetailTouch: false)
        {
        }

        public override VfxBase Start()
        {
            return NullVfx.GetInstance();
        }

        public override VfxBase Update(float dt, Camera camera)
        {
            return NullVfx.GetInstance();
        }

        public override VfxWith<ITouchProcessor> End()
        {
            return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), null);
        }

        /// <summary>
        /// Always true, so the processor reports finished on any check, even before Update has run.
        /// </summary>
        public override bool CheckIsEnd()
        {
            return true;
        }
    }
}
