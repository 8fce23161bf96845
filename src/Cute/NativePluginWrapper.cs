using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Calls into the platform's native plugin (clipboard, system web cache). No native plugin
	/// is linked into this build: the clipboard is kept here, and the web request cache is the
	/// engine's cache.
	/// </summary>
	public static class NativePluginWrapper
	{
		private static string _clipboard = "";

		public static void SetStringToClipboard(string text)
		{
			_clipboard = text ?? "";
		}

		/// <summary>
		/// Clears the cache of downloaded web requests.
		/// </summary>
		public static void ClearWWWCache()
		{
			if (!Caching.ClearCache())
			{
				Debug.LogWarning("NativePluginWrapper: the web request cache could not be cleared");
			}
		}
	}
}
