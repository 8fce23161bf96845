/*
 * Creates a new GameObject carrying a RankMatchResultAnimationAgent, gives the agent the battle
 * camera, and exposes it through the base agent type. Destroy removes that object and, with it,
 * the agent.
 */
using System;
// using Master; (no such namespace; nothing here used it)
using UnityEngine;

public class RankMatchResultAnimationHandler : IResultAnimationHandler
{
    private readonly GameObject m_resultAnimationAgentObj;

    private readonly RankMatchResultAnimationAgent m_resultAnimationAgentIns;

    public ResultAnimationAgent m_resultAnimationAgent { get => m_resultAnimationAgentIns; }

    public RankMatchResultAnimationHandler(BattleCamera battleCamera)
    {
        m_resultAnimationAgentObj = new GameObject();
        m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<RankMatchResultAnimationAgent>();
        m_resultAnimationAgentIns.GetComponent<RankMatchResultAnimationAgent>().SetBattleCamera(battleCamera);
    }

    public void Destroy()
    {
        // Destroying the owning object also removes the agent component attached to it.
        UnityEngine.Object.Destroy(m_resultAnimationAgentObj);
    }
}
