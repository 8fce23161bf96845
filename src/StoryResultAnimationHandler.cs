/*
 * Owns the story result agent: the constructor creates an empty GameObject, adds a
 * StoryResultAnimationAgent and hands it the battle camera, and Destroy removes that object
 * together with the agent.
 */
using UnityEngine;
public class StoryResultAnimationHandler : IResultAnimationHandler
{
    GameObject m_resultAnimationAgentObj;

    StoryResultAnimationAgent m_resultAnimationAgentIns;
    public ResultAnimationAgent m_resultAnimationAgent { 
        get
        {
            return m_resultAnimationAgentIns;
        }
    }

    public StoryResultAnimationHandler(BattleCamera battleCamera)
    {
        m_resultAnimationAgentObj = new GameObject();
        m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<StoryResultAnimationAgent>();
        m_resultAnimationAgentObj.GetComponent<StoryResultAnimationAgent>().SetBattleCamera(battleCamera);
    }

    public void Destroy()
    {
        Object.Destroy(m_resultAnimationAgentObj);
    }

}
