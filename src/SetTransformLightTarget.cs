/*
 * Two-phase iTween motion that starts right away. First it ping-pongs between vecPosFrom and
 * vecPosTo over fTimeStart seconds. On the first completion it switches to a slower
 * fTimeNext-second ping-pong in the reverse direction.
 */
using UnityEngine;

public class SetTransformLightTarget : MonoBehaviour
{
	public Vector3 vecPosFrom;

	public Vector3 vecPosTo;

	public bool bFirst = true;

	public float fTimeStart = 3f;

	public float fTimeNext = 12f;

	private void Start()
	{
		iTween.MoveFrom(base.gameObject, iTween.Hash("position", vecPosFrom, "time", fTimeStart, "easeType", "linear", "loopType", "pingPong", "delay", 0.0, "islocal", true, "oncomplete", "OnComplete", "oncompletetarget", base.gameObject));
		iTween.MoveTo(base.gameObject, iTween.Hash("position", vecPosTo, "time", fTimeStart, "easeType", "linear", "loopType", "pingPong", "delay", 0.1, "islocal", true, "oncomplete", "OnComplete", "oncompletetarget", base.gameObject));
	}

	private void OnComplete()
	{
		if (bFirst)
		{
			iTween.MoveFrom(base.gameObject, iTween.Hash("position", vecPosTo, "time", fTimeNext, "easeType", "linear", "loopType", "pingPong", "delay", 0.0, "islocal", true));
			iTween.MoveTo(base.gameObject, iTween.Hash("position", vecPosFrom, "time", fTimeNext, "easeType", "linear", "loopType", "pingPong", "delay", 0.0, "islocal", true));
		}
		// Clearing bFirst after the first completion means any later completion callback changes
		// nothing.
		bFirst = false;
	}
}
