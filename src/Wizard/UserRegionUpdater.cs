/*
 * Tells the server about a change in the player's region code, then runs a callback. UpDateRegion
 * compares the saved install-time region code with the saved current one and picks an update type.
 * If an update is needed, it sends the type through a network task, and on success it saves the
 * current code as the new install code. When no update is needed, the callback runs at once. When
 * the request fails, the failure handlers run instead of the callback.
 */
using Cute;
using static Cute.Toolbox;

namespace Wizard {
	using static Cute.Toolbox;
	/// <summary>
	/// ユーザー地域コードを更新するクラス.
	/// </summary>
	public class UserRegionUpdater {
		/// <summary>
		/// 更新する地域区分を表す列挙型.
		/// </summary>
		private enum UpdateRegionType {
			/// <summary>現在の地域コード.</summary>
			CURRENT = 0,
			/// <summary>導入地域コード.</summary>
			INSTALL,
		}

		/// <summary>
		/// 地域コード更新タスク.
		/// </summary>
		private RegionCodeUpdateTask _regionUpdateTask = null;

		/// <summary>
		/// 地域コードを変更する必要あるフラグ
		/// </summary>
		private bool _isUpdateRegion = false;

		/// <summary>
		/// 地域コードの変更区分
		/// </summary>
		private UpdateRegionType _updateType = UpdateRegionType.INSTALL;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public UserRegionUpdater() {
			_regionUpdateTask = new RegionCodeUpdateTask();
		}

		/// <summary>
		/// 地域コードの更新
		/// </summary>
		/// <param name="callback"></param>
		public void UpDateRegion(System.Action callback) {
			string installRegionStr = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.INSTALL_REGION_CODE);
			string currentRegionStr = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.CURRENT_REGION_CODE);
			_isUpdateRegion = false;

			// 導入時地域コードが保存されていない場合は、すぐに地域コードを変更し、導入時地域コードを保存する
			if (string.IsNullOrEmpty(installRegionStr) && string.IsNullOrEmpty(currentRegionStr) == false) {
				_isUpdateRegion = true;
				_updateType = UpdateRegionType.INSTALL;

				//地域コードが切り替わった場合は、地域コードを変更する
			} else if (string.IsNullOrEmpty(currentRegionStr) == false && installRegionStr != currentRegionStr) {
				_isUpdateRegion = true;
				_updateType = UpdateRegionType.CURRENT;

			}

			// ユーザー地域コード更新をしない
			if (_isUpdateRegion == false) {
				callback.Invoke();
				return;

				// ユーザー地域コード更新をする
			} else {
				_regionUpdateTask.SetParameter((int)_updateType);
				UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(_regionUpdateTask, resultCode => {
					// Saving the current code as the install code makes the two codes match, so
					// the next call skips the update until the region changes again.
					PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.INSTALL_REGION_CODE, currentRegionStr);
					callback.Invoke();

				}, resultCode => BaseTask.OnRequestFailed(resultCode), errorCode => BaseTask.OnFailedErrorCode(errorCode)));
			}
		}
	}
}
