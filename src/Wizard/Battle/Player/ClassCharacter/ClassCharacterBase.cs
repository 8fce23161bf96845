/*
 * Gives every leader ("class") character the behaviour its renderers share: voice and sound
 * effects, the voice speech bubble, and a status label driven by the waiting and recovery flags.
 * Subclasses supply the rendering details through the abstract members (motions, faces, positions,
 * sorting orders and resource loading). Most public methods do not change visuals at once; they
 * return a VfxBase that callers put into a vfx sequence. Flag setters update IsWaiting and
 * IsRecovery immediately, but the label shown on screen only changes when the vfx returned by
 * UpdateEnviromentMessage runs.
 */
using UnityEngine;
using System.Collections;
using static ClassCharaPrm;
using Wizard.Battle.Sound;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player.ClassCharacter
{
    public abstract class ClassCharacterBase : IClassCharacter
    {
        /// <summary>
        /// Each character owns its own LeaderSoundManager, and all three voice/sound methods below
        /// delegate to it.
        /// </summary>
        private LeaderSoundManager _leaderSoundManager = new LeaderSoundManager();

        public GameObject GameObject { get; protected set; }
        protected bool _isAnimation = false;

        public bool IsWaiting { get; private set; }
        public bool IsRecovery { get; private set; }

        #region for Voice
        public VfxBase CreateLoadVoiceResource(string voiceId)
        {
            // Records the current step in OpeningVfx.OpenningLogStep before building the vfx, so
            // the last voice or sound request stays visible there.
            OpeningVfx.OpenningLogStep = "CreateLoadVoiceResource " + voiceId;
            return _leaderSoundManager.CreateLoadResouceVfx(voiceId, false);
        }

        /// <summary>
        /// 音声再生。
        /// </summary>
        public VfxBase PlayVoice(string voiceId, bool forcePlay = false)
        {
            // forcePlay is passed through unchanged; this method only builds the play vfx and logs
            // the step.
            OpeningVfx.OpenningLogStep = "PlayVoice " + voiceId;
            return _leaderSoundManager.CreatePlayVfx(voiceId, forcePlay);
        }

        public VfxBase PlaySkinEvolveSe(string skinId, string suffix)
        {
            // The suffix is appended straight onto the skin ID for the log text, with no
            // separator.
            OpeningVfx.OpenningLogStep = "PlaySe " + skinId + suffix;
            return _leaderSoundManager.CreateLoadAndPlayEvolveSeVfx(skinId, suffix);
        }

        /// <summary>
        /// Set by subclasses; ShowVoiceMessage and HideVoiceMessage use it without a null check, so
        /// it must be assigned before their vfx run.
        /// </summary>
        protected GameObject _emotionLabel = null;

        /// <summary>
        /// World position for both the voice bubble and the environment label; the enemy subclasses
        /// place it 0.3 units below _initPosition.
        /// </summary>
        protected abstract Vector3 MessagePosition { get; }

        /// <summary>
        /// リーダーの音声メッセージ表示
        /// </summary>
        public VfxBase ShowVoiceMessage(string text)
        {
            // The label work is captured in a lambda and runs when the returned vfx plays, not
            // when this method is called.
            return InstantVfx.Create(() => 
                {
                    // When watching a battle with a non-3D skin, layer 24 is applied through
                    // SetLayer(24, true); in every other case only the root object's layer is
                    // assigned.
                    if (GameMgr.GetIns().IsWatchBattle)
                    {
                        if (GameMgr.GetIns().GetDataMgr().Is3DSkin(true))
                        {
                            _emotionLabel.layer = 24;
                        }
                        else
                        {
                            _emotionLabel.SetLayer(24, true);
                        }
                    }else
                    {
                        _emotionLabel.layer = 24;
                    }
                    _emotionLabel.SetActive(true);
                    // The label object must contain a "Scale/MessageLabel" child with a UILabel;
                    // the environment label uses the same layout.
                    _emotionLabel.transform.Find("Scale/MessageLabel").GetComponent<UILabel>().text = text;
                    _emotionLabel.transform.position = MessagePosition;
                });
        }

        /// <summary>
        /// リーダーの音声メッセージ非表示
        /// </summary>
        public VfxBase HideVoiceMessage()
        {
            return InstantVfx.Create(() =>
                {
                    _emotionLabel.SetActive(false);
                });
        }
        #endregion

        #region for status/frame
        public VfxBase SetWaiting(bool isWaiting)
        {
            // The flag changes now; the label refresh happens only when the returned vfx is
            // played.
            IsWaiting = isWaiting;
            return UpdateEnviromentMessage();
        }

        public VfxBase SetRecovery(bool isRecovery)
        {
            IsRecovery = isRecovery;
            return UpdateEnviromentMessage();
        }

        public VfxBase ResetStatusInfo()
        {
            // Clears both flags, so the vfx this returns hides the environment label.
            IsRecovery = false;
            IsWaiting = false;
            return UpdateEnviromentMessage();
        }
        #endregion

        protected GameObject _enviromentLabel = null;

        #region for environment
        public VfxBase UpdateEnviromentMessage()
        {
            return InstantVfx.Create(() =>
            {
                // Unlike the voice bubble, a missing environment label is tolerated and the vfx
                // does nothing.
                if (_enviromentLabel != null)
                {
                    _enviromentLabel.layer = LayerMask.NameToLayer("FrontUI");
                    var messageText = string.Empty;

                    // Recovery takes priority: with IsRecovery and IsWaiting both true, only the
                    // recovery text is shown.
                    if (IsRecovery)
                    {
                        messageText = Data.SystemText.Get("Battle_0473");
                    }
                    else if (IsWaiting)
                    {
                        messageText = Data.SystemText.Get("Battle_0445");
                    }

                    // With neither flag set the text stays empty and the label is hidden; it is
                    // also hidden if the looked-up text is empty.
                    _enviromentLabel.SetActive(messageText != string.Empty);
                    _enviromentLabel.transform.Find("Scale/MessageLabel").GetComponent<UILabel>().text = messageText;
                    _enviromentLabel.transform.position = MessagePosition;
                }
            });
        }
        #endregion

        public abstract VfxBase CreateLoadResouceVfx();
        public abstract void ClearResourceObject();
        public abstract void PlayMotion(MotionType motionType);
        public abstract void ResetMotion();

        public abstract void SetTrigger(string triggerName);

        public abstract IEnumerator WaitMotionEnd();

        public abstract void ChangeFace(FaceType faceType);

        public abstract IEnumerator WaitChangeFace(FaceType faceType);

        public abstract void SetAnimationEnable(bool enable);
        public abstract bool IsAnimationEnable();

        public abstract void OutFrame();
        protected abstract IEnumerator WaitReturnFrame();

        public void IntoFrame()
        {
            // Starts the subclass coroutine on the shared BattleCoroutine runner and returns at
            // once, so callers cannot wait for the return to finish.
            BattleCoroutine.GetInstance().StartCoroutine(WaitReturnFrame());
        }

        public abstract float GetCurrentClipTime();

        public abstract bool GetCurrentClipIsName(MotionType motionType);

        protected abstract string GetTagName();
        /// <summary>
        /// X scale factor used by the enemy subclasses in ConvertSpineScale.
        /// </summary>
        protected const float ENEMY_ORTHO_SCALE_X = 0.934f;

        protected abstract Quaternion ConvertBackPanelRotation(Quaternion originalRotation);
        protected abstract Vector3 GetPosition();
        protected abstract void SetUpAnchor(GameObject o);
        protected abstract void AttachOtherUI(GameObject o);

        public abstract Vector3 GetSpinePosition();
        public abstract Vector3 GetMaskImagePosition();
        protected abstract Vector3 GetShieldPosition();
        protected abstract Vector3 GetLifeIconPosition();
        protected abstract string GetTextureName();

        public abstract Quaternion GetMaskImageRotation();

        public abstract Vector3 ConvertSpineScale(Vector3 originalScale);

        public abstract int GetSpineSortingOrder(bool isBack = false);

        public abstract int GetMaskSortingOrder(bool isBack = false);

        protected abstract int GetEmoteLabelDepth();

        protected abstract int GetCharaId();

        /// <summary>
        /// スキン (着せ替え) ID
        /// </summary>
        public abstract int GetSkinId();

        public abstract int GetStencil();

        public abstract MotionType GetMotion();

        public abstract bool IsNoEvolveShift();

        public abstract bool IsOpponentReverse();

        protected ClassCharacterBase()
        {
        }

        /// <summary>
        /// Reference point for MessagePosition in the enemy subclasses.
        /// </summary>
        protected Vector3 _initPosition;
    }
}
