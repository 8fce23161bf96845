using UnityEngine;

public static partial class GameObjectExtension
{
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
