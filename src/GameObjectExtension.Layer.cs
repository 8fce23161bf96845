using UnityEngine;

public static partial class GameObjectExtension
{
	/// <summary>
	/// The layer for the object and everything under it (dialogs and effects move with their children).
	/// </summary>
	public static void SetLayer(this GameObject gameObject, int layer)
	{
		SetLayer(gameObject, layer, true);
	}
}
