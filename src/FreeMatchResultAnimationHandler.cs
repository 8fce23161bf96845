/*
 * Creates and owns a bare GameObject that hosts a FreeMatchResultAnimationAgent. The constructor
 * attaches the agent and hands it the battle camera, and Destroy removes the object and the agent
 * together.
 */
using UnityEngine;

//! フリーマッチの結果表示.
public class FreeMatchResultAnimationHandler : IResultAnimationHandler
{
	private readonly GameObject m_resultAnimationAgentObj;
	private readonly FreeMatchResultAnimationAgent m_resultAnimationAgentIns;
	public ResultAnimationAgent m_resultAnimationAgent { get { return m_resultAnimationAgentIns; } }

	public FreeMatchResultAnimationHandler(BattleCamera battleCamera)
	{
		m_resultAnimationAgentObj = new GameObject();
		m_resultAnimationAgentIns = m_resultAnimationAgentObj.AddComponent<FreeMatchResultAnimationAgent>();
		m_resultAnimationAgentIns.GetComponent<FreeMatchResultAnimationAgent>().SetBattleCamera(battleCamera);
	}


	public void Destroy()
	{
		Object.Destroy(m_resultAnimationAgentObj);
	}
}
