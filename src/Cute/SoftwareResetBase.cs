using System;
using UnityEngine;

namespace Cute
{
	//! ソフトウェアリセット. Restarts the game from the title without ending the process: the
	//! game registers what a reset does (SetResetAction); SoftwareReset runs it once at a time.
	public class SoftwareResetBase
	{
		private static Action resetAction;
		private static bool isSoftwareReset;

		//! True from the start of a reset until the reset action has run.
		public static bool IsSoftwareReset()
		{
			return isSoftwareReset;
		}

		protected static void SetResetAction(Action action)
		{
			resetAction = action;
		}

		public static void SoftwareReset()
		{
			if (isSoftwareReset)
			{
				return;
			}
			isSoftwareReset = true;
			try
			{
				if (resetAction != null)
				{
					resetAction();
				}
				else if (Toolbox.SceneManager != null)
				{
					Toolbox.SceneManager.ChangeScene(SceneType.Title, string.Empty);
				}
			}
			finally
			{
				isSoftwareReset = false;
			}
		}
	}
}
