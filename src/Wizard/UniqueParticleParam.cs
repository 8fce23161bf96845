/*
 * Per-particle values that SharedParticleEmitter reads from a child object; both lifetimes and
 * size default to 1.
 */
using UnityEngine;

namespace Wizard
{
	public class UniqueParticleParam : MonoBehaviour
	{
		public float angularVelocity;
		public Vector3 axisOfRotation;
		public Color32 color;
		public float lifeTime = 1.0f;
		public uint randomSeed;
		public float rotation;
		public float size = 1.0f;
		public float startLifeTime = 1.0f;
		public Vector3 velocity;
	}
}
