/*
 * A staging built from parts, each of which may name a sound effect and an environment effect.
 * DerivedInit makes one handle per distinct non-empty id, adds them to ResourceHandles, and gives
 * each part callbacks for playing sounds and for playing or stopping effects. Play starts all
 * parts and tints both background images; Stop stops them and resets the tint. Effect instances
 * are created on first play through EnvironmentEffectManager and reused afterwards.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using Wizard.Scenario2.MasterData;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
	public class WarBackgroundStaging : BackgroundStagingBase
	{
		[SerializeField]
		private Color _backgroundImageColor = Color.white;

		[SerializeField]
		private WarBackgroundStagingParts[] _stagingPartsList;

		private ReadOnlyDictionary<string, SeHandle> _seHandleDict;

		private ReadOnlyDictionary<string, EffectHandle> _effectHandleDict;

		private readonly Dictionary<string, EnvironmentEffect> _effectDict = new Dictionary<string, EnvironmentEffect>();

		protected override void DerivedInit()
		{
			// Wrapped read-only once built; the callbacks below look ids up here.
			_seHandleDict = new ReadOnlyDictionary<string, SeHandle>(CollectSeHandles(_stagingPartsList));
			_effectHandleDict = new ReadOnlyDictionary<string, EffectHandle>(CollectEffectHandles(_stagingPartsList));
			ResourceHandles.AddRange(_seHandleDict.Values);
			ResourceHandles.AddRange(_effectHandleDict.Values);
			WarBackgroundStagingParts[] stagingPartsList = _stagingPartsList;
			foreach (WarBackgroundStagingParts warBackgroundStagingParts in stagingPartsList)
			{
				warBackgroundStagingParts.Init(PlaySe, PlayEffect, StopEffect);
			}
		}

		public override void Play()
		{
			WarBackgroundStagingParts[] stagingPartsList = _stagingPartsList;
			foreach (WarBackgroundStagingParts warBackgroundStagingParts in stagingPartsList)
			{
				warBackgroundStagingParts.Play();
			}
			BackgroundManager.SetBackgroundImageColor(_backgroundImageColor);
		}

		public override void Stop()
		{
			WarBackgroundStagingParts[] stagingPartsList = _stagingPartsList;
			foreach (WarBackgroundStagingParts warBackgroundStagingParts in stagingPartsList)
			{
				warBackgroundStagingParts.Stop();
			}
			// This also runs from Init, so creating this staging resets both background tints to
			// white.
			BackgroundManager.ResetBackgroundImageColor();
		}

		private static Dictionary<string, SeHandle> CollectSeHandles(IReadOnlyList<WarBackgroundStagingParts> partsList)
		{
			// Null and empty ids are dropped and duplicates are merged, so parts sharing an id
			// share one handle.
			return partsList.Select((WarBackgroundStagingParts x) => x.SeId).Where((string x) => !string.IsNullOrEmpty(x)).Distinct()
				.ToDictionary((string x) => x, (string x) => new SeHandle(x));
		}

		private static Dictionary<string, EffectHandle> CollectEffectHandles(IReadOnlyList<WarBackgroundStagingParts> partsList)
		{
			return partsList.Select((WarBackgroundStagingParts x) => x.EffectId).Where((string x) => !string.IsNullOrEmpty(x)).Distinct()
				.ToDictionary((string x) => x, (string x) => new EffectHandle(x));
		}

		private void PlaySe(string id)
		{
			// An id missing from the dictionary throws KeyNotFoundException, so parts can only
			// play ids collected in DerivedInit.
			SeManager.Play(_seHandleDict[id].ResourceId);
		}

		private void PlayEffect(string id)
		{
			EnvironmentEffect environmentEffect = CreateOrGetEffect(id);
			environmentEffect.gameObject.SetActive(true);
			environmentEffect.Play();
		}

		private void StopEffect(string id)
		{
			// Stopping an effect that was never played does nothing. A played effect is only
			// hidden and kept for reuse.
			EnvironmentEffect environmentEffect = FindEffect(id);
			if (environmentEffect != null)
			{
				environmentEffect.gameObject.SetActive(false);
			}
		}

		private EnvironmentEffect CreateOrGetEffect(string id)
		{
			EnvironmentEffect environmentEffect = FindEffect(id);
			if (!(environmentEffect != null))
			{
				return CreateEffect(id);
			}
			return environmentEffect;
		}

		private EnvironmentEffect CreateEffect(string id)
		{
			// The prefab comes from the collected handle, so the same rule about collected ids
			// applies here.
			EnvironmentEffect environmentEffect = EnvironmentEffectManager.CreateOrGetEffect(CreateEffectDefineData(id), _effectHandleDict[id].GetPrefab());
			_effectDict.Add(id, environmentEffect);
			return environmentEffect;
		}

		private EnvironmentEffect FindEffect(string id)
		{
			EnvironmentEffect effect;
			_effectDict.TryGetValue(id, out effect);
			return effect;
		}

		private EnvironmentEffectDefineData CreateEffectDefineData(string effectId)
		{
			return new EnvironmentEffectDefineData("BgStaging_" + effectId, effectId, 0f);
		}
	}
}
