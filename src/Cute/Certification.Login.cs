using System.Collections;

namespace Cute
{
	public partial class Certification
	{
		/// <summary>
		/// True once Login has finished, whatever its result.
		/// </summary>
		public bool IsLoginDone { get; private set; }

		/// <summary>
		/// Result code of the last step Login ran (1 when both succeeded).
		/// </summary>
		public int LoginResultCode { get; private set; }

		/// <summary>
		/// Signs up when no viewer id is known, then sends the game start check.
		/// </summary>
		public IEnumerator Login()
		{
			IsLoginDone = false;
			if (string.IsNullOrEmpty(Udid))
			{
				Load();
			}
			NetworkManager manager = Toolbox.NetworkManager;
			if (ViewerId == 0)
			{
				SignUpTask signUp = new SignUpTask();
				signUp.SetParameter();
				yield return manager.StartCoroutine(manager.Connect(signUp,
					r => LoginResultCode = 1, r => LoginResultCode = -1, code => LoginResultCode = code));
				if (LoginResultCode != 1 || ViewerId == 0)
				{
					IsLoginDone = true;
					yield break;
				}
			}
			GameStartCheckTask check = new GameStartCheckTask();
			check.SetParameter();
			yield return manager.StartCoroutine(manager.Connect(check,
				r => LoginResultCode = 1, r => LoginResultCode = -1, code => LoginResultCode = code));
			IsLoginDone = true;
		}
	}
}
