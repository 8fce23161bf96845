using UnityEngine;
using System.Collections;

/// <summary>
/// Lazy singleton that runs the battle's coroutines (field loading, room match timers, recovery
/// playback) on one MonoBehaviour created from the _BattleCoroutine prefab, so stopping the host
/// stops every routine started through it, apart from the enemy AI's own host.
/// </summary>
public class BattleCoroutine {
	private static BattleCoroutine _instance = null;

	private static MonoBehaviour _coroutineObject = null;

	/// <summary>
	/// Host used when the prefab can't be loaded, so routines still run.
	/// </summary>
	private class BattleCoroutineHost : MonoBehaviour {
	}

	public static BattleCoroutine GetInstance() {
		if(_instance == null) {
			_instance = new BattleCoroutine();
		}

		// Checked on every call, so a host destroyed with its scene is re-created.
		if(_coroutineObject == null) {
			GameObject hostObject = Object.Instantiate(Resources.Load("Prefab/Game/_BattleCoroutine")) as GameObject;
			if(hostObject != null) {
				_coroutineObject = hostObject.GetComponent<MonoBehaviour>();
			}
			if(_coroutineObject == null) {
				_coroutineObject = new GameObject("_BattleCoroutine").AddComponent<BattleCoroutineHost>();
			}
		}

		return _instance;
	}

	public Coroutine StartCoroutine(IEnumerator enumerator) {
		return _coroutineObject.StartCoroutine(enumerator);
	}

	public void StopAllCoroutines() {
		_coroutineObject.StopAllCoroutines();
	}

	public void StopCoroutine(IEnumerator enumerator) {
		if(enumerator != null) {
			_coroutineObject.StopCoroutine(enumerator);
		}
	}

	public void StopCoroutine(Coroutine coroutine) {
		if(coroutine != null) {
			_coroutineObject.StopCoroutine(coroutine);
		}
	}
}
