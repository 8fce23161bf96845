/*
 * Emits particles by hand from a ParticleSystem, one per child object at that child's local
 * position, after turning off the system's own emission. A child with a UniqueParticleParam
 * supplies its own values; others take the main module's constants. The first burst waits for the
 * start delay, then looping systems repeat every 1/emissionRate seconds and non-looping ones emit
 * once.
 */
using UnityEngine;

namespace Wizard
{
	[RequireComponent(typeof(ParticleSystem))]
	public class SharedParticleEmitter : MonoBehaviour
	{
		ParticleSystem m_ParticleSystem;
		float m_Timer;

		void Start()
		{
			m_ParticleSystem = gameObject.GetComponent<ParticleSystem>();
			if (null == m_ParticleSystem)
			{
				Destroy(this);
				return;
			}

			m_ParticleSystem.enableEmission = false;
			m_Timer = m_ParticleSystem.main.startDelay.constant;
			// For example, an emission rate of 4 gives a burst every 0.25 s; a rate of 0 gives
			// infinity, so no burst follows the first.
			m_EmissionFrequency = 1.0f / m_ParticleSystem.emissionRate;
		}

		float m_EmissionFrequency = 1.0f;

		void Update()
		{
			// The timer counts down each frame; nothing is emitted while it is above zero.
			if (0.0f < (m_Timer -= Time.deltaTime))
			{
				return;
			}

			ParticleSystem.MainModule main = m_ParticleSystem.main;
			for (int i = 0; i < gameObject.transform.childCount; ++i)
			{
				var go = gameObject.transform.GetChild(i).gameObject;
				var uniqueParam = go.GetComponent<UniqueParticleParam>();
				ParticleSystem.Particle particle = new ParticleSystem.Particle();
				if (null != uniqueParam)
				{
					particle.angularVelocity = uniqueParam.angularVelocity;
					particle.axisOfRotation = uniqueParam.axisOfRotation;
					particle.startColor = uniqueParam.color;
					particle.remainingLifetime = uniqueParam.lifeTime;
					particle.position = go.transform.localPosition;
					particle.randomSeed = uniqueParam.randomSeed;
					particle.rotation = uniqueParam.rotation;
					particle.startSize = uniqueParam.size;
					particle.startLifetime = uniqueParam.startLifeTime;
					particle.velocity = uniqueParam.velocity;
				}
				else
				{
					particle.position = go.transform.localPosition;
					particle.rotation = main.startRotation.constant;
					particle.startColor = main.startColor.color;
					particle.startLifetime = main.startLifetime.constant;
					particle.startSize = main.startSize.constant;
					particle.remainingLifetime = main.startLifetime.constant;
				}

				m_ParticleSystem.Emit(particle);
			}

			if (main.loop)
			{
				// Reset rather than added to, so time overshooting zero within a frame is dropped.
				m_Timer = m_EmissionFrequency;
			}
			else
			{
				// A non-looping system emits its single burst once.
				m_Timer = float.PositiveInfinity;
			}
		}
	}
}
