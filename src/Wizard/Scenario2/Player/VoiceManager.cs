/*
 * Tracks scenario voice playback and keeps a talking flag for lip sync. PlayVoice starts a voice
 * through the sound manager when voice is allowed and sets the playing and talking flags. Each
 * Update then detects a natural end, raising OnEndVoice, and recomputes IsTalking from the bus
 * peak level scaled by voice volume. StopVoice ends a voice early and also raises OnEndVoice. Log
 * voices use a separate flag and never touch IsTalking or raise OnEndVoice. The bus analyzer is
 * turned on in Init and off in OnDestroy only when voice is allowed.
 */
using System;
using CriWare;
using Cute;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
    public class VoiceManager : MonoBehaviour
    {
        public event Action OnEndVoice;

        //--------------------------------------------------
        // Settings
        //--------------------------------------------------

        public bool CanPlayVoice { get; private set; }

        public bool IsPlayingVoice { get; private set; }

        //--------------------------------------------------
        // Data
        //--------------------------------------------------

        public bool IsTalking { get; private set; }

        private static readonly float LIPSYNC_MIN_VOLUME = 0.3f; // 音量がこれより小さい時、口パクを行わない
        private static readonly float TALKING_MIN_PEAKLEVEL = 0.03f; // ピークレベルがこの値より大きい場合は喋ってる扱い

        /// <summary>
        /// Name of the bus whose analyzer peak level decides IsTalking.
        /// </summary>
        private static readonly string BUS_NAME = "BUS3";

        /// <summary>
        /// Stays 0 when voice is disabled, since Init only sets it when voice is allowed.
        /// </summary>
        private float _defaultFadeOutTime;

        //--------------------------------------------------
        // Log
        //--------------------------------------------------

        private bool _isPlayingLogVoice;

        //--------------------------------------------------
        // Unity functions
        //--------------------------------------------------

        private void OnDestroy()
        {
            if (CanPlayVoice)
            {
                CriAtom.SetBusAnalyzer(false);
            }
        }

        public void Update()
        {
            // The end check runs first, so a voice that has just ended is not analyzed in the same
            // frame.
            CheckVoiceEnd();
            UpdateTalkingFlag();
        }

        //----------

        public void Init(float defaultVoiceFadeOutTime, bool canPlayVoice)
        {
            CanPlayVoice = canPlayVoice;

            if (canPlayVoice)
            {
                _defaultFadeOutTime = defaultVoiceFadeOutTime;
                // Turned on here only when voice is allowed, matching the check in OnDestroy.
                CriAtom.SetBusAnalyzer(true);
            }
        }

        //--------------------------------------------------
        // Voice
        //--------------------------------------------------

        public void PlayVoice(string id)
        {
            if (CanPlayVoice)
            {
                GameMgr.GetIns().GetSoundMgr().PlayVoiceScenario(id, _defaultFadeOutTime);
            }

            // Set even when voice is disabled; in that case CheckVoiceEnd never clears them, and
            // only StopVoice does.
            IsPlayingVoice = true;
            IsTalking = true;
        }

        public void StopVoice()
        {
            StopVoice(_defaultFadeOutTime);
        }

        public void StopVoice(float fadeOutTime)
        {
            // When nothing is playing this does nothing, so OnEndVoice fires at most once per
            // voice.
            if (IsPlayingVoice)
            {
                if (CanPlayVoice)
                {
                    // StopVoiceAll is also what StopLogVoice calls, so this stops any voice the
                    // sound manager is playing.
                    GameMgr.GetIns().GetSoundMgr().StopVoiceAll(fadeOutTime);
                }

                IsPlayingVoice = false;
                IsTalking = false;
                EventExtension.Call(OnEndVoice);
            }
        }

        //----------

        private void CheckVoiceEnd()
        {
            // Fires OnEndVoice once the sound manager reports no voice playing, which is only
            // checked when voice is allowed.
            if (IsPlayingVoice && CanPlayVoice && !GameMgr.GetIns().GetSoundMgr().IsVoicePlaying())
            {
                IsPlayingVoice = false;
                IsTalking = false;
                EventExtension.Call(OnEndVoice);
            }
        }

        private void UpdateTalkingFlag()
        {
            if (!(IsPlayingVoice && CanPlayVoice))
            {
                return;
            }

            // 音声バス音量取得
            var gameMgr = GameMgr.GetIns();
            var soundMgr = gameMgr.GetSoundMgr();
            // A muted voice counts as volume 0, which falls under LIPSYNC_MIN_VOLUME below.
            var voiceVol = soundMgr.IsVoiceMuted() ? 0 : soundMgr.GetVoiceVolume();

            // 小さい音量では口パクしない
            if (voiceVol < LIPSYNC_MIN_VOLUME)
            {
                // At low volume the mouth stays closed.
                IsTalking = false;
                return;
            }

            // ピークレベルを元に喋っているか判定する
            var info = CriAtom.GetBusAnalyzerInfo(BUS_NAME);
            // Only the first channel's peak is used.
            var peak = info.peakLevels[0];
            // The threshold scales with volume. At volume 1 a peak of 0.03 counts as talking; at
            // volume 0.5 the threshold drops to 0.015.
            IsTalking = (peak >= TALKING_MIN_PEAKLEVEL * voiceVol);
        }

        //--------------------------------------------------
        // Log voice
        //--------------------------------------------------

        public void PlayLogVoice(string id)
        {
            if (CanPlayVoice)
            {
                GameMgr.GetIns().GetSoundMgr().PlayVoiceScenario(id, _defaultFadeOutTime);
            }

            // Only the log flag is set, so log playback neither animates mouths nor raises
            // OnEndVoice.
            _isPlayingLogVoice = true;
        }

        public void StopLogVoice()
        {
            StopLogVoice(_defaultFadeOutTime);
        }

        public void StopLogVoice(float fadeOutTime)
        {
            if (_isPlayingLogVoice)
            {
                if (CanPlayVoice)
                {
                    GameMgr.GetIns().GetSoundMgr().StopVoiceAll(fadeOutTime);
                }

                _isPlayingLogVoice = false;
            }
        }

        public void StopAll(float fadeOutTime)
        {
            // The main voice is stopped first, so OnEndVoice can fire before the log voice state
            // is cleared.
            StopVoice(fadeOutTime);
            StopLogVoice(fadeOutTime);
        }
    }
}
