using UnityEngine;

namespace Cute
{
	//! デバッグマネージャー: holds the debug switches; in a release build they stay off.
	public class DebugManager : MonoBehaviour, IManager
	{
		public bool IsDebugMode { get; set; }

		void Awake()
		{
			IsDebugMode = Debug.isDebugBuild;
		}
	}
}
