/*
 * Keeps one shared instance and, when no host is alive, instantiates the _BattleCoroutine prefab
 * from Resources and uses its MonoBehaviour to run coroutines for plain classes. GetInstance must
 * be called first, since the other methods forward to that host.
 */
using UnityEngine;
using System.Collections;

public class EnemyAICoroutine {
    private static EnemyAICoroutine _instance = null;
	
    private static MonoBehaviour _coroutineObject = null;

	public static EnemyAICoroutine GetInstance() {
		if(_instance == null) {
			_instance = new EnemyAICoroutine();
		}

		// Unity's null check is also true for a destroyed host, so a later call instantiates a
		// fresh prefab.
		if(_coroutineObject == null) {

			GameObject hostObject = Object.Instantiate(Resources.Load("Prefab/Game/_BattleCoroutine")) as GameObject;
			if(hostObject != null) {
				_coroutineObject = hostObject.GetComponent<MonoBehaviour>();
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

	public void StopCoroutine(Coroutine enumerator) {
		if(enumerator != null) {
			_coroutineObject.StopCoroutine(enumerator);
		}
	}
}
