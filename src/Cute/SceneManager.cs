/*
 * Scene switching service that registers itself in Toolbox on Start. Each ChangeScene overload
 * records the previous scene, the requested scene and its state in SceneChangeParameter, then
 * loads the _Blank scene instead of the target, leaving the target load to whatever reads those
 * parameters.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace Cute {
	//! シーンマネージャ.
	public class SceneManager : MonoBehaviour, IManager
	{
		public SceneChangeParameter SceneChangeParameter = new SceneChangeParameter();
		private SceneType beforeSceneType;
		public SceneType ActiveSceneType { get { return activeSceneType; } }
		public SceneType BeforeSceneType { get { return beforeSceneType; } }
		private SceneType activeSceneType;
		private int activeSceneId;
		public int ActiveSceneId { get { return activeSceneId; } }
		public int activeQuestId = 0;

		//! 開始処理 初期化.
		void Start() {
			SceneChangeParameter.KeepAssets = false;
			Toolbox.SceneManager = this;
		}

        void OnDestroy() {
		}


		//post進行
		public void ChangeScene(string next_scene) {
			// Enum.Parse is case-sensitive and throws when the name matches no SceneType member.
			SceneType eNextScene = (SceneType)Enum.Parse( typeof(SceneType), next_scene );
			ChangeScene (eNextScene, "");
		}
		public void ChangeScene(string next_scene, string active_state) {
			SceneType eNextScene = (SceneType)Enum.Parse( typeof(SceneType), next_scene );
			ChangeScene (eNextScene, active_state);
		}

		//! シーンを切り替える.
		public void ChangeScene(SceneType type, string active_state = "")
		{
			// The old scene is read before activeSceneType is overwritten, so both BeforeScene and
			// beforeSceneType hold the scene being left.
			SceneChangeParameter.BeforeScene = activeSceneType;
			SceneChangeParameter.NextScene = type;
			SceneChangeParameter.NextState = active_state;
			beforeSceneType = activeSceneType;

			activeSceneType = type;
			UnityEngine.SceneManagement.SceneManager.LoadScene("_Blank");
		}
	}
}
