using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// Makes the 2D (UI) effects of the screens from their Effect2D assets.
	/// </summary>
	public static class EffectUtility
	{
		/// <summary>
		/// Loads the effect named in the param, puts a copy under its parent (active or not as
		/// asked), tints its particles with the colour code if one is given, and sets its UI
		/// particle shaders; MaterialSetEndCallback runs when the shaders are set. The asset
		/// bundle paths used are added to UnloadAssetList so the caller can free them. Null when
		/// the effect cannot be loaded.
		/// </summary>
		public static GameObject CreateEffect2D(Effect2dCreateParam param)
		{
			if (param == null || string.IsNullOrEmpty(param.EffectName))
			{
				return null;
			}
			var resourcesManager = Cute.Toolbox.ResourcesManager;
			var pathType = Cute.ResourcesManager.AssetLoadPathType.Effect2D;
			var bundlePath = resourcesManager.GetAssetTypePath(param.EffectName, pathType, false);
			var origin = resourcesManager.LoadObject<GameObject>(resourcesManager.GetAssetTypePath(param.EffectName, pathType, true), true, false);
			if (origin == null)
			{
				return null;
			}

			var effectObject = param.Parent != null ? NGUITools.AddChild(param.Parent, origin) : Object.Instantiate(origin);
			effectObject.name = param.EffectName;
			effectObject.SetActive(param.InitActive);
			if (param.ColorCode.HasValue)
			{
				MotionUtils.ChangeParticleSystemColor(effectObject, ColorCode.Get(param.ColorCode.Value), null);
			}

			var assets = GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(new List<GameObject> { effectObject }, () =>
			{
				if (param.MaterialSetEndCallback != null)
				{
					param.MaterialSetEndCallback();
				}
			});
			if (param.UnloadAssetList != null)
			{
				param.UnloadAssetList.Add(bundlePath);
				if (assets != null)
				{
					param.UnloadAssetList.AddRange(assets);
				}
			}
			return effectObject;
		}
	}
}
