using System;
using System.Collections;
using UnityEngine;

namespace Cute
{
	//! ブートシステム: the first scene's start component.
	/*!
	Creates the managers that Toolbox holds, each as a component on its own persistent object,
	waits until Toolbox.isFrameWorkLoaded(), then makes the game's set-up, the UI manager and the
	title controller, which opens the title screen.
	 */
	public class BootSystem : MonoBehaviour, IManager
	{
		//! 起動後に作るオブジェクトの型名 (made by name, so a part not yet built is skipped).
		private const string NETWORK_MANAGER_TYPE = "Cute.NetworkManager";
		private const string SETUP_TYPE = "Wizard.SetUp";

		public bool IsBootFinished { get; private set; }

		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			Toolbox.BootSystem = this;
			UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
		}

		//! The blank scene that SceneManager.ChangeScene loads goes on to the scene asked for; the title scene holds the title controller.
		private static void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
		{
			if (scene.name == "_Blank")
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene(Toolbox.SceneManager.SceneChangeParameter.NextScene.ToString());
			}
			else if (scene.name == SceneType.Title.ToString())
			{
				new GameObject("TitleController").AddComponent<TitleController>();
			}
		}

		IEnumerator Start()
		{
			// The framework's own managers are ready once made and are registered here; scene,
			// audio, movie and network managers register themselves when they have started.
			Toolbox.SavedataManager = CreateManager<SavedataManager>("SavedataManager");
			Toolbox.DeviceManager = CreateManager<DeviceManager>("DeviceManager");
			Toolbox.QualityManager = CreateManager<QualityManager>("QualityManager");
			Toolbox.AssetManager = CreateManager<AssetManager>("AssetManager");
			Toolbox.ResourcesManager = CreateManager<ResourcesManager>("ResourcesManager");
			Toolbox.DebugManager = CreateManager<DebugManager>("DebugManager");
			Toolbox.ResourcesManager.AssetManager = Toolbox.AssetManager;
			CreateManager<SceneManager>("SceneManager");
			AudioManager audio = CreateManager<AudioManager>("AudioManager");
			// The audio object holds its players under its pools, as its prefab did: BGM, SE, voices.
			AddAudioSources(audio.transform.Find("_bgmParent"), 2);
			AddAudioSources(audio.transform.Find("_seParent"), 8);
			AddAudioSources(audio.transform.Find("_voiceParent"), 4);
			CreateManager<MovieManager>("MovieManager");
			CreateManager<VideoHostingManager>("VideoHostingManager");
			CreateManager(NETWORK_MANAGER_TYPE, "NetworkManager");
			CreateManager<BootNetwork>("BootNetwork");
			CreateManager<TaskManager>("TaskManager");

			while (!Toolbox.isFrameWorkLoaded())
			{
				yield return null;
			}

			Component setUp = CreateManager(SETUP_TYPE, "SetUp");
			CreateManager<UIManager>("UIManager");
			// The set-up makes GameMgr once the UI manager exists; the title screen reads both.
			while (Wizard.ToolboxGame.UIManager == null || (setUp != null && GameMgr.GetIns() == null))
			{
				yield return null;
			}

			new GameObject("TitleController").AddComponent<TitleController>();
			IsBootFinished = true;
		}

		private static T CreateManager<T>(string objectName) where T : Component
		{
			GameObject obj = new GameObject(objectName);
			DontDestroyOnLoad(obj);
			return obj.AddComponent<T>();
		}

		private static void AddAudioSources(Transform pool, int count)
		{
			for (int i = 0; i < count; i++)
			{
				GameObject source = new GameObject(pool.name + i);
				source.transform.parent = pool;
				source.AddComponent<CriWare.CriAtomSource>();
			}
		}

		//! 型名から作る; returns null (and logs) while that type is not in the build.
		private static Component CreateManager(string typeName, string objectName)
		{
			Type type = FindType(typeName);
			if (type == null)
			{
				Debug.LogError("BootSystem: " + typeName + " is not in the build");
				return null;
			}
			GameObject obj = new GameObject(objectName);
			DontDestroyOnLoad(obj);
			return obj.AddComponent(type);
		}

		public static Type FindType(string typeName)
		{
			Type type = Type.GetType(typeName);
			if (type == null)
			{
				type = typeof(BootSystem).Assembly.GetType(typeName);
			}
			return type;
		}
	}
}
