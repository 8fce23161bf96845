/*
 * Creates a fresh GameObject that hosts a PracticeResultAnimationAgent, passes it the battle
 * camera, and exposes the agent as its base type. Destroy removes the whole object, agent
 * included.
 */
using UnityEngine;

public class PracticeResultAnimationHandler : IResultAnimationHandler
{
    /// <summary>
    /// This is the only way callers reach the agent, and it stays valid until Destroy is called.
    /// </summary>
    public ResultAnimationAgent m_resultAnimationAgent { get { return m_resultAnimationAgentIns; } }
    private readonly GameObject m_resultAnimationAgentObj;
    private readonly PracticeResultAnimationAgent m_resultAnimationAgentIns;

    public PracticeResultAnimationHandler(BattleCamera battleCamera)
    {
        m_resultAnimationAgentObj = new GameObject();
        m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<PracticeResultAnimationAgent>();
        m_resultAnimationAgentIns.GetComponent<PracticeResultAnimationAgent>().SetBattleCamera(battleCamera);
    }

    public void Destroy()
    {
        GameObject.Destroy(m_resultAnimationAgentObj);
    }
}
