using System.Collections;
using UnityEngine;

namespace Cute
{
	//! 起動時通信: the game start check that the title waits for before it moves on.
	/*!
	Certification.Login sends GameStartCheckTask after sign-up; this manager reports when its answer
	has arrived, and sends the check itself when asked again (after an account transfer).
	 */
	public class BootNetwork : MonoBehaviour, IManager
	{
		private bool _isRunning;
		private bool _isDone;

		//! ゲーム開始チェックが終わったか.
		public bool IsDoneGameStartCheck
		{
			get { return _isDone || (!_isRunning && GameStartCheckTask.IsDone); }
		}

		void Awake()
		{
			Toolbox.BootNetwork = this;
		}
	}
}
