using UnityEngine;

public static partial class GameObjectExtension
{
	/// <summary>
	/// The layer for the object and everything under it.
	/// </summary>
	public static void SetLayer(this GameObject gameObject, int layer)
	{
		SetLayer(gameObject, layer, true);
	}

	/// <summary>
	/// The layer for the object and all its descendants, inactive ones included.
	/// </summary>
	public static void SetLayerAll(this GameObject gameObject, int layer)
	{
		if(gameObject == null)
		{
			return;
		}
		foreach(Transform tform in gameObject.GetComponentsInChildren<Transform>(true))
		{
			tform.gameObject.layer = layer;
		}
	}

	/// <summary>
	/// Tints every particle system under the object (start colour of new particles).
	/// </summary>
	public static void ChangeParticleSystemColor(this GameObject gameObject, Color color)
	{
		if(gameObject == null)
		{
			return;
		}
		foreach(var particle in gameObject.GetComponentsInChildren<ParticleSystem>(true))
		{
			var main = particle.main;
			main.startColor = color;
		}
	}
}
