/*
 * Creates and caches EnvironmentEffect instances by define-data Id under this object. Each new
 * effect gets the manager's current layer, screen-dependent scale and non-background layer. Later
 * changes to the scale or the non-background layer are stored and pushed to every cached effect,
 * so effects made before and after a change end up matching. Init must run before the first
 * CreateOrGetEffect: until then the stored screen-dependent scale is 0, and a new effect would get
 * zero x and y scale.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
	public class EnvironmentEffectManager : MonoBehaviour
	{
		#region Inspector properties

		[SerializeField] EnvironmentEffect _environmentEffectPrefab = default;
		[SerializeField] GameObject _fiterEffectParent = default;

		#endregion


		#region Private member variables

		readonly Dictionary<string, EnvironmentEffect> _effectDict = new Dictionary<string, EnvironmentEffect>();

		float _screenDependentScale;
		int _nonBackgroundLayer;

		#endregion


		#region Public member methods

		public void Init()
		{
			SetScreenDependentScale(1f);
			SetNonBackgroundLayer(gameObject.layer);
		}

		public EnvironmentEffect CreateOrGetEffect(EnvironmentEffectDefineData defineData, GameObject contentPrefab)
		{
			var id = defineData.Id;
			// A repeated Id returns the cached effect as it is, and the given define data and
			// content prefab are ignored.
			if (_effectDict.TryGetValue(id, out var effect))
			{
				return effect;
			}

			var newEffect = CreateEffect(defineData, gameObject, _environmentEffectPrefab, contentPrefab);
			newEffect.gameObject.SetActive(false);
			newEffect.SetLayer(gameObject.layer); // MEMO: 生成時は背景追加スクリプトの Layer になっているため、親の Layer を適用する
			newEffect.SetScreenDependentScale(_screenDependentScale);
			// Runs after SetLayer, so the layer written here on the foreground and filter
			// renderers is the last one applied to them.
			newEffect.SetNonBackgroundLayer(_nonBackgroundLayer);
			if (newEffect.IsFilter)
			{
				// Filter effects are moved under the filter parent and centred on it.
				newEffect.transform.parent = _fiterEffectParent.transform;
				newEffect.transform.localPosition = Vector3.zero;
			}
			_effectDict.Add(id, newEffect);

			return newEffect;
		}

		static EnvironmentEffect CreateEffect(EnvironmentEffectDefineData defineData, GameObject parent, EnvironmentEffect wrapperPrefab, GameObject contentPrefab)
		{
			var go = NGUITools.AddChild(parent, wrapperPrefab.gameObject);
			var effect = go.GetComponent<EnvironmentEffect>();
			effect.name = defineData.Id;
			effect.Init(defineData.FadeOutTime, contentPrefab);
			return effect;
		}

		public void SetScreenDependentScale(float scale)
		{
			_screenDependentScale = scale;
			foreach (var effect in _effectDict.Values)
			{
				effect.SetScreenDependentScale(scale);
			}
		}

		public void SetNonBackgroundLayer(int layer)
		{
			_nonBackgroundLayer = layer;
			foreach (var effect in _effectDict.Values)
			{
				effect.SetNonBackgroundLayer(layer);
			}
		}

		#endregion
	}
}
