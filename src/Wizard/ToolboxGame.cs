/*
 * Static holder for game-wide references: the network agent, UI and game managers, setup object,
 * load flags and a cached _Game transform. Clear and ClearUIManager drop manager references only,
 * while the agent is torn down only through DestroyNetworkAgent.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Wizard
{
    public static class ToolboxGame
    {
        public static RealTimeNetworkAgent RealTimeNetworkAgent { get; private set; }

        public static Transform GameTransform
        {
            get
            {
                // Unity's bool test also treats a destroyed object as false, so the transform is
                // looked up again after _Game is destroyed; if none exists, null is returned and
                // the search repeats on the next call.
                if (!_gameTransform)
                {
                    GameObject gameRoot = GameObject.Find("_Game");
                    if (gameRoot)
                    {
                        _gameTransform = gameRoot.transform;
                    }
                }
                return _gameTransform;
            }
        }

        public static void Clear()
        {
            UIManager = null;
            GameManager = null;
        }

        public static void ClearUIManager()
        {
            UIManager = null;
        }

        public static void SetRealTimeNetworkBattle(RealTimeNetworkAgent agent)
        {
            RealTimeNetworkAgent = agent;
        }

        public static void DestroyNetworkAgent()
        {
            if (RealTimeNetworkAgent != null)
            {
                // Destroys immediately rather than at frame end, then clears the reference; with
                // no agent set this does nothing.
                UnityEngine.Object.DestroyImmediate(RealTimeNetworkAgent.gameObject);
                RealTimeNetworkAgent = null;
            }
        }

        public static IEnumerator CreateRealTimeNetworkBattleAgent(Matching matching = null)
        {
            // The prefab path depends on IsAINetwork; the prefab is loaded asynchronously, then
            // instantiated under _Game.
            string loadObjectPath = (!(GameMgr.GetIns().IsAINetwork)) ? "TurnBase/_TurnBaseManager" : "TurnBase/_AINetworkBaseManager";

            yield return BattleCoroutine.GetInstance().StartCoroutine(GameMgr.GetIns().GetPrefabMgr().LoadAync(loadObjectPath));

			{
				NGUITools.AddChild(GameObject.Find("_Game"), GameMgr.GetIns().GetPrefabMgr().Get(loadObjectPath));
			}

            // Waits a frame before reading RealTimeNetworkAgent; this method never assigns it, so
            // when matching is passed it must have been set through SetRealTimeNetworkBattle by
            // then.
            yield return null;
            if (matching != null)
            {
                RealTimeNetworkAgent.SettingMatchingClass(matching);
            }
            yield break;
        }

        public static SetUp SetUp = null;

        public static UIManager UIManager = null;

        public static GameMgr GameManager = null;

        public static bool isLoadFromLocal = false;
        
        public static bool isLoadLocalSound = false;

        public static bool bDebugLogMode = true;

        private static Transform _gameTransform = null;

        private enum SYSTEM_INIT
        {
            SYSTEM_NOT_READY,
            SYSTEM_READY
        }
    }
}
