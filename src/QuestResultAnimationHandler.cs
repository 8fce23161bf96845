/*
 * Owns a new empty GameObject carrying a QuestResultAnimationAgent, gives that agent the battle
 * camera on construction and exposes it as m_resultAnimationAgent; Destroy removes the GameObject
 * along with the agent.
 */
using UnityEngine;

public class QuestResultAnimationHandler : IResultAnimationHandler
{
	private readonly GameObject _resultAnimationAgentObj;

	private readonly QuestResultAnimationAgent _resultAnimationAgentIns;

	public ResultAnimationAgent m_resultAnimationAgent => _resultAnimationAgentIns;

	public QuestResultAnimationHandler(BattleCamera battleCamera)
	{
		_resultAnimationAgentObj = new GameObject();
		_resultAnimationAgentIns = _resultAnimationAgentObj.AddComponent<QuestResultAnimationAgent>();
		_resultAnimationAgentIns.GetComponent<QuestResultAnimationAgent>().SetBattleCamera(battleCamera);
	}

	public void Destroy()
	{
		Object.Destroy(_resultAnimationAgentObj);
	}
}
