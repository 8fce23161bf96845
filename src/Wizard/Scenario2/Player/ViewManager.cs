/*
 * Central hub for the scenario player's view managers. Init configures the serialized managers and
 * creates the BGM, environment-sound and SE managers from CommonParamMasterData, then sets the
 * Normal view and subscribes to events. Around each command batch, ProcessBeforeCommandExecution
 * stops the voice and clears the talkers, and ProcessAfterCommandExecution collects the characters
 * flagged as talkers. ManualUpdate drives their mouths from VoiceManager.IsTalking. When a voice
 * ends, or on skip, the talkers are finished and a one-shot callback fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
    public class ViewManager : MonoBehaviour
    {
        /// <summary>
        /// Starts as the shared empty array and is never null, so the loops over it need no check.
        /// </summary>
        private IReadOnlyList<CharacterBase> _talkers = NO_TALKER_LIST;

        [SerializeField]
        private CameraManager _cameraManager;

        [SerializeField]
        private SceneManager _sceneManager;

        [SerializeField]
        private UiManager _uiManager;

        [SerializeField]
        private VoiceManager _voiceManager;

        [SerializeField]
        private MovieManager _movieManager;

        [SerializeField]
        private AnimationManager _animationManager;

        /// <summary>
        /// One shared empty array used whenever there are no talkers.
        /// </summary>
        private static readonly IReadOnlyList<CharacterBase> NO_TALKER_LIST = new CharacterBase[0];

        public CameraManager CameraManager => _cameraManager;

        public SceneManager SceneManager => _sceneManager;

        public UiManager UiManager => _uiManager;

        /// <summary>
        /// Created in Init, like the other managers that have a private setter, and null before it.
        /// </summary>
        public BgmManager BgmManager { get; private set; }

        public EnvironmentSoundManager EnvironmentSoundManager { get; private set; }

        public VoiceManager VoiceManager => _voiceManager;

        public SeManager SeManager { get; private set; }

        public MovieManager MovieManager => _movieManager;

        public AnimationManager AnimationManager => _animationManager;

        public ViewType ViewType { get; private set; }

        public void Init(CommonParamMasterData commonParam, bool canPlayVoice, SummaryLogData summaryLogData)
        {
            _cameraManager.Init(commonParam.Default3dCameraFieldOfView, commonParam.Default3dCameraNearClip, commonParam.Default3dCameraFarClip);
            _uiManager.Init(commonParam.DefaultTypewriterSpeed, summaryLogData);
            BgmManager = new BgmManager(commonParam.DefaultBgmVolume, commonParam.DefaultBgmFadeInTimeWhenPlayTop, commonParam.DefaultBgmFadeInTimeWhenPlayMiddle, commonParam.DefaultBgmFadeOutTime, commonParam.DefaultBgmCrossFadeOutTime, commonParam.DefaultBgmCrossFadeInTime);
            _voiceManager.Init(commonParam.DefaultVoiceFadeOutTime, canPlayVoice);
            EnvironmentSoundManager = new EnvironmentSoundManager(commonParam.DefaultEnvSoundVolume, commonParam.DefaultEnvSoundFadeInTime, commonParam.DefaultEnvSoundFadeOutTime);
            SeManager = new SeManager(commonParam.DefaultSeFadeOutTime);
            _movieManager.Init(commonParam.DefaultMovieVolume);
            // SeManager is created two lines above because SceneManager.Init receives it; the
            // order matters.
            _sceneManager.Init(commonParam.BackgourndScale, SeManager);

            SetView(ViewType.Normal);
            SetCallback();
        }

        private void SetCallback()
        {
            // Each call to SetCallback adds these subscriptions again, so Init runs once per
            // instance.
            _cameraManager.OnChangeFrontLayer += layer => _sceneManager.SetFrontLayer(layer);
            _voiceManager.OnEndVoice += OnEndVoice;
            _uiManager.NormalUi.MessageWindow.OnFinishTypewriter += OnFinishTypewriter;
            _uiManager.MovieUi.OnClickMovieSkipButton += OnClickMovieSkipButton;
        }

        /// <summary>
        /// One-shot callback: it is cleared after it fires and at the start of each command batch.
        /// </summary>
        public event Action OnEndVoice_OnlyOneCycle;

        private void OnEndVoice()
        {
            foreach (var talker in _talkers)
            {
                talker.FinishTalker();
            }

            // The finished talkers are dropped, so lip sync stops touching them.
            _talkers = NO_TALKER_LIST;

            if (OnEndVoice_OnlyOneCycle != null)
            {
                OnEndVoice_OnlyOneCycle();
                // Clearing after the call also removes any handler that re-subscribed during the
                // call.
                OnEndVoice_OnlyOneCycle = null;
            }
        }

        private void OnFinishTypewriter()
        {
            // With voice disabled, PlayVoice still marks a voice as playing, and only StopVoice
            // clears that. Stopping here when the text finishes is what fires OnEndVoice and
            // finishes the talkers.
            if (!VoiceManager.CanPlayVoice)
            {
                _voiceManager.StopVoice();
            }
        }

        private void OnClickMovieSkipButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            _movieManager.Stop();
        }

        public void ManualUpdate()
        {
            _sceneManager.ManualUpdate();
            UpdateTalkersLipSync();
        }

        public void ProcessBeforeCommandExecution()
        {
            _sceneManager.ProcessBeforeCommandExecution();
            // If a voice is playing, StopVoice raises OnEndVoice, which finishes the current
            // talkers before the list is emptied below.
            _voiceManager.StopVoice();
            _talkers = NO_TALKER_LIST;
            OnEndVoice_OnlyOneCycle = null;
        }

        public void ProcessAfterCommandExecution(IReadOnlyList<ICommand> commands, bool isSkip)
        {
            // Talkers are picked up again after every batch.
            _talkers = _sceneManager.FindCharacters(x => x.IsTalker);

            if (isSkip)
            {
                // On skip, the talkers just found are finished at once, and the one-shot fires
                // without waiting for any voice.
                OnEndVoice();
            }

            _sceneManager.ProcessAfterCommandExecution(commands);
            _uiManager.ProcessAfterCommandExecution(commands, isSkip);
        }

        public void ProcessBeforeSkip()
        {
            _sceneManager.ProcessBeforeSkip();
            _uiManager.ProcessBeforeSkip();
            // All sound effects stop before a skip.
            SeManager.StopAll();
        }

        //--------------------------------------------------
        // Lip sync
        //--------------------------------------------------

        private void UpdateTalkersLipSync()
        {
            // Read once, so every talker opens or closes its mouth in step.
            var isVoicePlaying = _voiceManager.IsTalking;
            foreach (var talker in _talkers)
            {
                talker.SetMouth(isVoicePlaying);
            }
        }

        //--------------------------------------------------
        // View
        //--------------------------------------------------

        public void SetView(ViewType viewType)
        {
            ViewType = viewType;

            var normal = viewType == ViewType.Normal;
            var normalUiHidden = viewType == ViewType.Normal_UiHidden;
            var movie = viewType == ViewType.Movie;

            // Scene objects stay active in both Normal views; any ViewType other than the three
            // compared here turns the scene and both UIs off.
            _sceneManager.gameObject.SetActive(normal || normalUiHidden);
            _uiManager.NormalUi.SetCustomizedActive(normal);
            _uiManager.MovieUi.gameObject.SetActive(movie);
        }
    }
}
