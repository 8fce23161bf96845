/*
 * Initializes game settings, then polls once per frame on the supplied MonoBehaviour. The step
 * finishes when loading, pre-in effects and UI asset bundles are all ready.
 */
using System.Collections;
using System.Collections.Generic;
using static Wizard.ToolboxGame;
using UnityEngine;

namespace Wizard.Title
{
    /// <summary>
    /// ゲーム設定初期化
    /// </summary>
    public class GameSettingsInitializer : ITitleProc
    {
        private MonoBehaviour m_coroutineObj;

        public bool IsFinished { get; private set; }
        public bool IsCanceled { get { return false; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GameSettingsInitializer(MonoBehaviour coroutineObj)
        {
            m_coroutineObj = coroutineObj;
        }

        public void Start()
        {
            m_coroutineObj.StartCoroutine(Refresh());
        }

        private IEnumerator Refresh()
        {
            ToolboxGame.SetUp.InitGameSetting();

            // The loop continues while any one of the three conditions is false, for example when
            // effects are ready but asset bundles are still loading.
            while (!Global.IS_LOAD_ALLDONE || (!GameMgr.GetIns().GetEffectMgr().IsPreInEffectReady || !UIManager.GetInstance().getAssetBundleEnd()))
            {
                yield return null;
            }

            IsFinished = true;
        }
    }
}
