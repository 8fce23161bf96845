/*
 * Stands in for a class character when there is none. Every member that returns a VfxBase hands
 * back NullVfx.GetInstance(), queries answer false, null or idle, and every action does nothing.
 * Callers can use it wherever an IClassCharacter is expected without a null check.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter
{
    public class NullClassCharacter : IClassCharacter
    {
        public VfxBase CreateLoadResouceVfx()
        {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// No scene object exists, so GameObject is always null.
        /// </summary>
        public GameObject GameObject
        {
            get { return null; }
        }

        public bool IsWaiting
        {
            get { return false; }
        }

        public bool IsRecovery
        {
            get { return false; }
        }

        public void PlayMotion(ClassCharaPrm.MotionType motionType)
        {
        }

        public void ResetMotion()
        {
        }

        public void ChangeFace(ClassCharaPrm.FaceType faceType)
        {
        }

        public void SetAnimationEnable(bool enable)
        {
        }

        public bool IsAnimationEnable()
        {
            return false;
        }

        public VfxBase CreateLoadVoiceResource(string voiceId)
        {
            return NullVfx.GetInstance();
        }

        public VfxBase PlayVoice(string voiceId, bool forcePlay = false)
        {
            return NullVfx.GetInstance();
        }

        public VfxBase PlaySkinEvolveSe(string skineId, string suffix)
        {
            return NullVfx.GetInstance();
        }

        public VfxBase ShowVoiceMessage(string text)
        {
            return NullVfx.GetInstance();
        }

        public VfxBase HideVoiceMessage()
        {
            return NullVfx.GetInstance();
        }

        public VfxBase SetWaiting(bool isWaiting)
        {
            return NullVfx.GetInstance();
        }

        public VfxBase SetRecovery(bool isRecovery)
        {
            return NullVfx.GetInstance();
        }

        public VfxBase ResetStatusInfo()
        {
            return NullVfx.GetInstance();
        }

        public VfxBase UpdateEnviromentMessage()
        {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Reports idle, the same motion a Spine class character starts in and returns to after
        /// ResetMotion.
        /// </summary>
        public ClassCharaPrm.MotionType GetMotion()
        {
            return ClassCharaPrm.MotionType.idle;
        }

        public bool IsNoEvolveShift()
        {
            return false;
        }

        public bool IsOpponentReverse()
        {
            return false;
        }
    }
}
