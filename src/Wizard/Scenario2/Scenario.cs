/*
 * Drives one scenario screen. On open it builds scenario info from the selected story,
 * instantiates the player prefab as a child and waits for the player to initialize. It then marks
 * itself ready, raises OnReady, tells the UI manager the scene is ready and starts playback. On
 * close it clears its state, destroys the player and unloads its resources; ResetScene runs the
 * same teardown and then opens again, and a finished player starts end processing.
 */
using System.Collections;
using Cute;
using UnityEngine;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2
{
    public class Scenario : UIBase
    {
        //
        // UIBase
        //
        protected override void onOpen()
        {
            base.onOpen();

            // Playback starts only after initialization and the UI manager's ready callback, so
            // Player is already set when Play is called.
            StartCoroutine(InitCoroutine(() =>
            {
                UIManager.GetInstance().OnReadyViewScene(true, () =>
                {
                    Player.Play();
                });
            }));
        }

        //
        // UIBase
        //
        protected override void onClose()
        {
            Final();
            base.onClose();
        }

        //
        // Public events
        //
        public event System.Action OnReady;

        //
        // Properties
        //
        [SerializeField]
        private ResourceManager _resourceManager;

        [SerializeField]
        private Player.Player _playerPrefab;

        [SerializeField]
        private GameObject _debugScreenCoverPrefab;

        [SerializeField]
        private GameObject _debugAutoPlayCheckerPrefab;

        [SerializeField]
        private GameObject _debugManagerPrefab;

        private ScenarioInfo _scenarioInfo;

        public Story.SelectedStoryInfo StoryInfo => Data.SelectedStoryInfo;

        public string ScenarioId => _scenarioInfo.ScenarioId;

        public Player.Player Player { get; private set; }

        public bool IsReady { get; private set; }

        //
        // Methods
        //
        private IEnumerator InitCoroutine(System.Action finishCallback)
        {
            // Scenario info must be set before the player is created, because the player is
            // initialized with it.
            yield return CreateScenarioInfoCoroutine(StoryInfo, result => { _scenarioInfo = result; });
            yield return CreatePlayerCoroutine(
                gameObject,
                _playerPrefab,
                _resourceManager,
                _scenarioInfo,
                null,
                OnFinishPlayer,
                result => { Player = result; });

            // Ready is set, and OnReady raised, only after the player exists, so listeners can use
            // Player.
            IsReady = true;
            OnReady.Call();
            finishCallback.Call();
        }

        private static IEnumerator CreateScenarioInfoCoroutine(Story.SelectedStoryInfo storyInfo, System.Action<ScenarioInfo> finishCallback)
        {
            var scenarioInfo = new ScenarioInfo(storyInfo);
            finishCallback.Call(scenarioInfo);
            yield break;
        }

        private static IEnumerator CreatePlayerCoroutine(
            GameObject parent,
            Player.Player prefab,
            ResourceManager resourceManager,
            ScenarioInfo scenarioInfo,
            string startTextId,
            System.Action<ScenarioEndInfo> playerFinishCallback,
            System.Action<Player.Player> finishCallback)
        {
            var player = NGUITools.AddChild(parent, prefab.gameObject).GetComponent<Player.Player>();
            // The finish handler is attached before initialization, so it is in place whenever the
            // player reports its end.
            player.OnFinish += playerFinishCallback;

            yield return player.InitCoroutine(resourceManager, scenarioInfo, startTextId);

            finishCallback.Call(player);
        }

        private void OnFinishPlayer(ScenarioEndInfo endInfo)
        {
            var parameter = new EndProcessing.EndProcessingParameter(this, endInfo);
            var manager = new EndProcessing.EndProcessingManager(parameter);
            // The end processing coroutine runs on the UI manager rather than on this screen, so
            // it is not tied to this screen's lifetime.
            UIManager.GetInstance().StartCoroutine(manager.ExecuteCoroutine());
        }

        private void Final()
        {
            // Order matters here: the player is destroyed before resources are unloaded.
            // ResetVariables also drops all OnReady subscribers.
            ResetVariables();
            DestroyPlayer();
            UnloadResources();
        }

        private void ResetVariables()
        {
            _scenarioInfo = null;
            OnReady = null;
            IsReady = false;
        }

        private void DestroyPlayer()
        {
            if (Player != null)
            {
                // DestroyImmediate removes the old player at once, so ResetScene can create a new
                // one in the same frame.
                DestroyImmediate(Player.gameObject);
            }
            Player = null;
        }

        private void UnloadResources()
        {
            _resourceManager.UnloadAll();
            // After the bundles are released, unused loaded assets are freed as well.
            Resources.UnloadUnusedAssets();
        }

        public void ResetScene()
        {
            Final();
            onOpen();
        }
    }
}
