using UnityEngine;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.Resource;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
    /// <summary>
    /// A touch on the player's own leader: letting go plays the leader's emote (the one chosen,
    /// the greeting unless another is set) on the emote effects' own manager, so it never waits
    /// for the battle's effects. A turn allows a few emotes only. With the emotion detail touch a
    /// long press only looks (no emote).
    /// </summary>
    public class EmotionTouchProcessor : ITouchProcessor
    {
        /// <summary>Emotes a player may play in one turn.</summary>
        public const int PLAY_COUNT_MAX = 3;

        /// <summary>Seconds an emote is shown.</summary>
        public const float SHOW_TIME = 2.5f;

        protected readonly IPlayerEmotion _emotion;
        protected readonly IBattleResourceMgr _resourceMgr;
        protected readonly TouchControl _touchControl;
        protected readonly InputMgr _inputMgr;
        protected readonly VfxMgr _emotionVfxMgr;
        private readonly bool _isUseEmotionDetailTouch;
        private bool _isLongPressed;
        private bool _isEnd;

        /// <summary>The emote played when the touch is let go.</summary>
        public ClassCharaPrm.EmotionType SelectedEmotion { get; set; } = ClassCharaPrm.EmotionType.GREET;

        public EmotionTouchProcessor(IPlayerEmotion emotion, IBattleResourceMgr resourceMgr, TouchControl touchControl, InputMgr inputMgr, VfxMgr emotionVfxMgr, bool isUseEmotionDetailTouch = true)
        {
            _emotion = emotion;
            _resourceMgr = resourceMgr;
            _touchControl = touchControl;
            _inputMgr = inputMgr;
            _emotionVfxMgr = emotionVfxMgr;
            _isUseEmotionDetailTouch = isUseEmotionDetailTouch;
        }

        public virtual VfxBase Start()
        {
            _isEnd = false;
            _isLongPressed = false;
            return NullVfx.GetInstance();
        }

        public virtual VfxBase Update(float dt, Camera camera)
        {
            if (_isEnd)
            {
                return NullVfx.GetInstance();
            }
            if (_isUseEmotionDetailTouch && _inputMgr.IsLongPress())
            {
                _isLongPressed = true;
            }
            if (_inputMgr.IsPress())
            {
                return NullVfx.GetInstance();
            }
            _isEnd = true;
            if (_isLongPressed || _emotion == null || !_emotion.Enable || _emotion.PlayCount >= PLAY_COUNT_MAX)
            {
                return NullVfx.GetInstance();
            }
            _emotion.AddPlayCount();
            _emotionVfxMgr.RegisterSequentialVfx(_emotion.PlayEmotion(SelectedEmotion, SHOW_TIME));
            return NullVfx.GetInstance();
        }

        public virtual VfxWith<ITouchProcessor> End()
        {
            return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), null);
        }

        public virtual bool CheckIsEnd()
        {
            return _isEnd || _touchControl.IsTouchCancel;
        }
    }
}
