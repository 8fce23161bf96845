/*
 * Creates and caches _3dEffect instances by define-data Id under this object. A repeated Id
 * returns the cached instance and ignores the new define data and prefab. Each new effect is built
 * from the wrapper prefab, named by its Id, and initialised with its fade-out time and content
 * prefab. It is then deactivated and given this object's layer. Init does nothing, so unlike the
 * other managers there is no call order to keep.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
	public class _3dEffectManager : MonoBehaviour
	{
		#region Inspector properties

		[SerializeField] _3dEffect _3dEffectPrefab = default;

		#endregion


		#region Private member variables

		readonly Dictionary<string, _3dEffect> _effectDict = new Dictionary<string, _3dEffect>();

		#endregion


		#region Public member methods

		public void Init()
		{
		}

		public _3dEffect CreateOrGetEffect(_3dEffectDefineData defineData, GameObject contentPrefab)
		{
			var id = defineData.Id;
			if (_effectDict.TryGetValue(id, out var effect))
			{
				return effect;
			}

			var newEffect = CreateEffect(defineData, gameObject, _3dEffectPrefab, contentPrefab);
			newEffect.gameObject.SetActive(false);
			newEffect.SetLayer(gameObject.layer);
			_effectDict.Add(id, newEffect);

			return newEffect;
		}

		static _3dEffect CreateEffect(_3dEffectDefineData defineData, GameObject parent, _3dEffect wrapperPrefab, GameObject contentPrefab)
		{
			var go = NGUITools.AddChild(parent, wrapperPrefab.gameObject);
			var effect = go.GetComponent<_3dEffect>();
			effect.name = defineData.Id;
			effect.Init(defineData.FadeOutTime, contentPrefab);
			return effect;
		}

		#endregion
	}
}
