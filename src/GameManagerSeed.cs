/*
 * Start loads the "GameMgr" scene additively if no GameMgr object exists, waits frame by frame
 * until the load finishes, then destroys this object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManagerSeed : MonoBehaviour
{
	// Use this for initialization
	IEnumerator Start ()
	{
		if (GameObject.Find("GameMgr") == null) 
		{
			AsyncOperation async = SceneManager.LoadSceneAsync ("GameMgr", LoadSceneMode.Additive);
			do
			{
				yield return new WaitForEndOfFrame ();
			}
			while(!async.isDone);
		}

		Destroy (gameObject);
	}
}
