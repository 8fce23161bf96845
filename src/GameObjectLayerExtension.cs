using UnityEngine;

/// <summary>
/// The layer of a whole hierarchy, called on the object itself.
/// </summary>
public static class GameObjectLayerExtension
{
	public static void SetLayerAll(this GameObject gameObject, int layer)
	{
		MotionUtils.SetLayerAll(gameObject, layer);
	}
}
