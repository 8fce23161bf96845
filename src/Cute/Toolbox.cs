/*
 * Static registry holding one reference per framework manager, filled in by assignment as
 * SceneManager does in its Start. isFrameWorkLoaded reports readiness only when the same ten core
 * managers that Clear resets are all set; MovieManager, DebugManager and the mutex are neither
 * checked nor cleared.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Cute;
using System.Threading;

namespace Cute {
	//! ツールバッグ.
	/*!
	
	このクラスでは各マネージャのインスタンスを管理します。
	マネージャへの参照を使う場合はこのクラスからのみ取得して使用して下さい。

	 */
	public class Toolbox
	{
		//Debugの場合はそれぞれローカルフラグ、ローカルファイルから読み込む場合はtrue
		public static bool isLoadFromLocal = false;
		public static bool isLoadLocalSound = false;

		public static BootSystem BootSystem; //!< ブートマネージャー.
		public static BootNetwork BootNetwork;
		public static SceneManager SceneManager; //!< シーンマネージャー.
		public static NetworkManager NetworkManager; //!< 通信マネージャー.
		public static AssetManager AssetManager; //!< アセットマネージャー.
		public static SavedataManager SavedataManager;//!< セービデータマネージャー.
		public static DeviceManager DeviceManager; //!< デバイスマネージャー.
		public static QualityManager QualityManager; //!< クオリティマネージャー.
		public static ResourcesManager ResourcesManager; //!< リソースマネージャー.
		public static AudioManager AudioManager; //!< 音声マネージャー.
		public static MovieManager MovieManager; //!< ムービーマネージャー.
		public static DebugManager DebugManager; //!< デバッグマネージャー.
		public static System.Threading.Mutex mute = null;

		private enum SYSTEM_INIT {
			SYSTEM_NOT_READY = 0,
			SYSTEM_READY = 1,
		}

		/// <summary>
		/// After Clear, isFrameWorkLoaded returns false until every one of these managers is
		/// assigned again.
		/// </summary>
		public static void Clear() {
			BootSystem = null;
			BootNetwork = null;
            SceneManager = null;
            NetworkManager = null;
            AssetManager = null;
			SavedataManager = null;
			DeviceManager = null;
			QualityManager = null;
			ResourcesManager = null;
			AudioManager = null;
		}

		public static bool isFrameWorkLoaded() {
			// A single unset manager, e.g. AudioManager, keeps the result false.
			if(BootSystem != null &&
			BootNetwork != null &&
			SceneManager != null &&
			NetworkManager != null &&
			AssetManager != null &&
			SavedataManager != null &&
			DeviceManager != null &&
			QualityManager != null &&
			ResourcesManager != null &&
			AudioManager != null
			){
				return true;
			}
			return false;
		}
	}
}
