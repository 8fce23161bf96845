using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// デバッグです
	/// </summary>
	public class Util
	{
		/// <summary>
		/// Log
		/// </summary>
		/// <param name="tag">Tag.</param>
		/// <param name="log">Log.</param>
		public static void Log(LogCategory tag,string log)
		{
			// Output looks like "[Tag] message", using the LogCategory member name, so log lines
			// can be filtered by category.
			Debug.Log("[" + tag + "] " + log);
		}


		/// <summary>
		/// LogError
		/// </summary>
		/// <param name="tag">Tag.</param>
		/// <param name="log">Log.</param>
		public static void LogError(LogCategory tag,string log)
		{
			Debug.LogError("[" + tag + "] " + log);
		}


		/// <summary>
		/// LogWarning
		/// </summary>
		/// <param name="tag">Tag.</param>
		/// <param name="log">Log.</param>
		public static void LogWarning(LogCategory tag,string log)
		{
			Debug.LogWarning("[" + tag + "] " + log);
		}
	}
}
