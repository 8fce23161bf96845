/*
 * Creates and caches StillCharacterEffect instances by define-data Id. Each new effect gets this
 * object's layer, the current screen-dependent scale and its followee character from the define
 * data. Its followee-change notifications are forwarded through OnChangeFollowee. Screen-scale
 * changes are stored and pushed to every cached effect. Init must run before effects are created,
 * since the stored scale is 0 until then and would zero the new effects' scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
	public class StillCharacterEffectManager : MonoBehaviour
	{
		#region Inspector properties

		[SerializeField] StillCharacterEffect _stillCharacterEffectPrefab = default;

		#endregion


		#region Private member variables

		readonly Dictionary<string, StillCharacterEffect> _effectDict = new Dictionary<string, StillCharacterEffect>();

		float _screenDependentScale;

		#endregion


		#region Events

		public event Action<CharacterEffectBase> OnChangeFollowee;

		#endregion


		#region Public member variables

		/// <summary>
		/// Builds a new array on each access, so callers get a snapshot that later creations do not
		/// change.
		/// </summary>
		public IReadOnlyList<CharacterEffectBase> EffectBases => _effectDict.Values.ToArray();

		#endregion


		#region Public member methods

		public void Init()
		{
			SetScreenDependentScale(1f);
		}

		public StillCharacterEffect CreateOrGetEffect(CharacterEffectDefineData defineData, GameObject contentPrefab)
		{
			var id = defineData.Id;
			// A repeated Id returns the cached effect unchanged; the new define data and prefab
			// are not used.
			if (_effectDict.TryGetValue(id, out var effect))
			{
				return effect;
			}

			var newEffect = CreateEffect(defineData, gameObject, _stillCharacterEffectPrefab, contentPrefab);
			// Adds the delegate the manager's event holds at this moment. Handlers added to the
			// manager after this effect is created are not called for it, and nothing is added if
			// there are none yet.
			newEffect.OnChangeFollowee += OnChangeFollowee;
			newEffect.gameObject.SetActive(false);
			newEffect.SetLayer(gameObject.layer);
			newEffect.SetScreenDependentScale(_screenDependentScale);
			newEffect.SetFolloweeCharacter(defineData.FolloweeCharacterId);
			_effectDict.Add(id, newEffect);

			return newEffect;
		}

		static StillCharacterEffect CreateEffect(CharacterEffectDefineData defineData, GameObject parent, StillCharacterEffect wrapperPrefab, GameObject contentPrefab)
		{
			var go = NGUITools.AddChild(parent, wrapperPrefab.gameObject);
			var effect = go.GetComponent<StillCharacterEffect>();
			effect.name = defineData.Id;
			effect.Init(defineData.FadeOutTime, contentPrefab);
			return effect;
		}

		public void SetLayer(int layer)
		{
			gameObject.SetLayer(layer, true);
		}

		public void SetScreenDependentScale(float scale)
		{
			_screenDependentScale = scale;
			foreach (var effect in _effectDict.Values)
			{
				effect.SetScreenDependentScale(scale);
			}
		}

		#endregion
	}
}
