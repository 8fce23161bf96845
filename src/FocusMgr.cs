/*
 * Keeps a static flag saying whether the app has focus, set by Unity's focus and pause callbacks
 * on an object kept across scene loads.
 */
using UnityEngine;

/// <summary>
/// ウィンドウのフォーカス状態を管理
/// </summary>
public class FocusMgr : MonoBehaviour
{
	private static bool _hasFocus = true;

	public static bool HasFocus
	{
		get
		{
			return _hasFocus;
		}
	}

	#region Function
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void OnApplicationFocus(bool focus)
	{
		_hasFocus = focus;
	}

	private void OnApplicationPause(bool pause)
	{
		_hasFocus = !pause;
	}
	#endregion
}
