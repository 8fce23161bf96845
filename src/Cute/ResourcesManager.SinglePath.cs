using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cute
{
	public partial class ResourcesManager
	{
		/// <summary>
		/// Loads one asset group (bundle path) asynchronously; onFinish runs once it is loaded.
		/// </summary>
		public Coroutine StartCoroutine_LoadAssetGroupAsync(string path, Action onFinish = null, bool isWarning = true)
		{
			return StartCoroutine_LoadAssetGroupAsync(new List<string> { path }, onFinish, isWarning);
		}
	}
}
