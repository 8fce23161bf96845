using UnityEngine;

/// <summary>
/// Fits a screen's camera to the device's screen. SafeAreaRate tells the screens how much of the
/// screen the safe area (the part no notch or rounded corner covers) takes.
/// </summary>
public class AspectCamera : MonoBehaviour
{
	/// <summary>
	/// The safe area's share of the screen along its narrower side: 1 when the whole screen is
	/// safe, below 1 on screens with a notch.
	/// </summary>
	public static float SafeAreaRate
	{
		get
		{
			if (Screen.width <= 0 || Screen.height <= 0)
			{
				return 1.0f;
			}
			Rect safeArea = Screen.safeArea;
			return Mathf.Min(safeArea.width / Screen.width, safeArea.height / Screen.height);
		}
	}
}
