/*
 * Moves this object back and forth between two local positions with iTween once the ShaderLevelMgr
 * on _ShaderLevelMgr reports the scene started. iCount tracks the phase: 0 is waiting, 1 is a
 * 2.3-second ping-pong, and 2 is after the first completion has switched to a 10-second ping-pong
 * in the reverse direction.
 */
using UnityEngine;

public class SetTransformLight : MonoBehaviour
{
	public Vector3 vecPosFrom;

	public Vector3 vecPosTo;

	public int iCount;

	private ShaderLevelMgr sShaderLevelManager;

	private void Start()
	{
		sShaderLevelManager = GameObject.Find("_ShaderLevelMgr").GetComponent<ShaderLevelMgr>();
		// This clears the shared start flag, so the motion waits until other code calls
		// StartScene(true).
		sShaderLevelManager.StartScene(false);
	}

	private void Update()
	{
		if (iCount == 0 && sShaderLevelManager.bStartScene)
		{
			iTween.MoveFrom(base.gameObject, iTween.Hash("position", vecPosFrom, "time", 2.3f, "easeType", "linear", "loopType", "pingPong", "delay", 0.0, "islocal", true, "oncomplete", "OnComplete", "oncompletetarget", base.gameObject));
			iTween.MoveTo(base.gameObject, iTween.Hash("position", vecPosTo, "time", 2.3f, "easeType", "linear", "loopType", "pingPong", "delay", 0.1, "islocal", true, "oncomplete", "OnComplete", "oncompletetarget", base.gameObject));
			iCount = 1;
		}
	}

	/// <summary>
	/// Called by iTween when a move completes. Only the first call, while iCount is 1, swaps in the
	/// slower motion; setting iCount to 2 makes any later call do nothing.
	/// </summary>
	private void OnComplete()
	{
		if (iCount == 1)
		{
			iTween.MoveFrom(base.gameObject, iTween.Hash("position", vecPosTo, "time", 10f, "easeType", "linear", "loopType", "pingPong", "delay", 0.0, "islocal", true));
			iTween.MoveTo(base.gameObject, iTween.Hash("position", vecPosFrom, "time", 10f, "easeType", "linear", "loopType", "pingPong", "delay", 0.0, "islocal", true));
		}
		iCount = 2;
	}
}
