using System.Collections.Generic;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Owner of the platform web view. No native web view is linked into this build, so pages
	/// are opened by WebViewHelper; this keeps the web view's cached pages and cookies as plain
	/// state, and clearing the cache empties them.
	/// </summary>
	public class WebViewManager
	{
		private static WebViewManager _instance;

		private readonly Dictionary<string, string> _cachedPages = new Dictionary<string, string>();
		private readonly Dictionary<string, string> _cookies = new Dictionary<string, string>();

		public static WebViewManager getInstance()
		{
			if (_instance == null)
			{
				_instance = new WebViewManager();
			}
			return _instance;
		}

		/// <summary>
		/// Clears the web view's cached pages and cookies, as the title screen's cache clear asks.
		/// </summary>
		public void CacheClear()
		{
			int count = _cachedPages.Count + _cookies.Count;
			_cachedPages.Clear();
			_cookies.Clear();
			Debug.Log("WebViewManager: cleared " + count + " cached web view entries");
		}
	}
}
