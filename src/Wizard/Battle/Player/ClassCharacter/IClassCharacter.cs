/*
 * Declares what a battle leader's presentation can do: motion, face and animation calls act
 * directly, while loading, voice, sound and waiting or recovery changes each return a VfxBase
 * effect that callers can chain.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter
{
    /// <summary>
    /// リーダー (クラスキャラ) の見た目: モーション、表情、ボイス、吹き出し、待機・復帰の状態
    /// ClassCharacterBase とその派生、NullClassCharacter が実装する。
    /// </summary>
    public interface IClassCharacter
    {
        GameObject GameObject { get; }

        VfxBase CreateLoadResouceVfx();
        void PlayMotion(ClassCharaPrm.MotionType motionType);
        void ResetMotion();
        void ChangeFace(ClassCharaPrm.FaceType faceType);
        void SetAnimationEnable(bool enable);

        VfxBase CreateLoadVoiceResource(string voiceId);
        /// <summary>
        /// NetworkOpponentEmotion chains this voice effect with a WaitVfx of the emote's show time
        /// through SequentialVfxPlayer.Create.
        /// </summary>
        VfxBase PlayVoice(string voiceId, bool forcePlay = false);
        VfxBase PlaySkinEvolveSe(string skineId, string suffix);
        VfxBase SetWaiting(bool isWaiting);
        VfxBase SetRecovery(bool isRecovery);
    }
}
