/*
 * Builds an empty GameObject with a QuestSpecialResultAnimationAgent that is given the battle
 * camera, and starts loading the special result UI. Destroy unloads that UI first, then destroys
 * the agent's GameObject.
 */
using UnityEngine;

public class QuestSpecialResultAnimationHandler : IResultAnimationHandler
{
	private readonly GameObject _resultAnimationAgentObj;

	private readonly QuestSpecialResultAnimationAgent _resultAnimationAgentIns;

	private readonly QuestSpecialBattleResult _resultUI;

	public ResultAnimationAgent m_resultAnimationAgent => _resultAnimationAgentIns;

	public QuestSpecialResultAnimationHandler(BattleCamera battleCamera, QuestSpecialBattleResult resultUI)
	{
		_resultAnimationAgentObj = new GameObject();
		_resultAnimationAgentIns = _resultAnimationAgentObj.AddComponent<QuestSpecialResultAnimationAgent>();
		_resultAnimationAgentIns.GetComponent<QuestSpecialResultAnimationAgent>().SetBattleCamera(battleCamera);
		_resultUI = resultUI;
		// The load is started on UIManager rather than on the new agent and is not awaited, so the
		// constructor returns before loading finishes.
		UIManager.GetInstance().StartCoroutine(resultUI.LoadCoroutine());
	}

	public void Destroy()
	{
		_resultUI.Unload();
		Object.Destroy(_resultAnimationAgentObj);
	}
}
