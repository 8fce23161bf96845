using System;
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The game's software reset: drops the running screen state and the static state that the
	/// classes' OnSoftwareReset hooks clear, and goes back to the title scene.
	/// SetUp registers it once (setAction); callers reset through exec.
	/// </summary>
	public class SoftwareReset : SoftwareResetBase
	{
		public static void setAction()
		{
			SetResetAction(() =>
			{
				PlayerPrefsCache.OnSoftwareReset();
				RoomMatch.RoomBase.OnSoftwareReset();
				Convention.Offline.OnSoftwareReset();
				Time.timeScale = 1f;
				Toolbox.SceneManager.ChangeScene(SceneType.Title, string.Empty);
			});
		}

		/// <param name="onBeforeReset">Runs first, e.g. to drop state that must not survive.</param>
		/// <param name="isSavePrefs">False on error paths, where the in-flight settings are not kept.</param>
		public static void exec(Action onBeforeReset = null, bool isSavePrefs = true)
		{
			if (onBeforeReset != null)
			{
				onBeforeReset();
			}
			if (isSavePrefs)
			{
				PlayerPrefs.Save();
			}
			SoftwareReset();
		}
	}
}
