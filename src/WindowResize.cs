using UnityEngine;

/// <summary>
/// The size of the game's window on PC, as the resolution option sets it; the window keeps its
/// full-screen state.
/// </summary>
public static class WindowResize
{
	public static void SetResolution(int width, int height)
	{
		if (width <= 0 || height <= 0)
		{
			return;
		}
		Screen.SetResolution(width, height, Screen.fullScreen);
	}
}
