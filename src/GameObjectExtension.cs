/*
 * Sets a GameObject's layer, optionally recursing through every descendant transform; a null
 * object is skipped.
 */
using UnityEngine;

public static partial class GameObjectExtension
{
	public static void SetLayer(this GameObject gameObject, int layer, bool isSetChildren)
	{
		if(gameObject == null)
		{
			return;
		}

		gameObject.layer = layer;
		if(isSetChildren)
		{
			foreach(Transform tform in gameObject.transform)
			{
				SetLayer(tform.gameObject, layer, isSetChildren);
			}
		}
	}
}
