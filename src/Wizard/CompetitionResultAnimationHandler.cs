/*
 * Owns the lifetime of a CompetitionResultAnimationAgent. It creates a fresh GameObject to host
 * the agent, hands the agent the battle camera, exposes it through m_resultAnimationAgent, and
 * destroys the host object in Destroy.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// バトル謎解き競争用リザルト画面処理ハンドラ
    /// </summary>
    public class CompetitionResultAnimationHandler : IResultAnimationHandler
    {
        private readonly GameObject _resultAnimationAgentObj;
        private readonly CompetitionResultAnimationAgent _resultAnimationAgentIns;
        public ResultAnimationAgent m_resultAnimationAgent
        {
            get
            {
                return _resultAnimationAgentIns;
            }
        }

        public CompetitionResultAnimationHandler(BattleCamera battleCamera)
        {
            // The agent is a component that starts coroutines, so it needs a GameObject of its own
            // to live on.
            _resultAnimationAgentObj = new GameObject();
            _resultAnimationAgentIns = _resultAnimationAgentObj.AddComponent<CompetitionResultAnimationAgent>();
            // The camera must be set before RunUI runs, because RunUI turns off its cut-in camera
            // on its first line.
            _resultAnimationAgentIns.GetComponent<CompetitionResultAnimationAgent>().SetBattleCamera(battleCamera);
        }

        public void Destroy()
        {
            // Destroying the host object also removes the agent component attached to it.
            Object.Destroy(_resultAnimationAgentObj);
        }
    }
}
