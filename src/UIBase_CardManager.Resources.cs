using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// The card manager's part that loads card art, frames and sleeves through the resources manager.
/// </summary>
public partial class UIBase_CardManager
{
	/// <summary>
	/// The frame materials of the 3D cards, one per kind, rarity and phantom state, loaded once.
	/// </summary>
	public class CardFrameManager3D
	{
		private readonly Dictionary<string, Material> _frames = new Dictionary<string, Material>();

		public Material GetFrameMaterial(bool isPhantom, CardBasePrm.CharaType charaType, int rarity)
		{
			string kind = CardBasePrm.IsFollowerCard(charaType) ? "unit" : (CardBasePrm.IsAmuletCard(charaType) ? "field" : "spell");
			string name = "frame_" + kind + "_" + rarity + (isPhantom ? "_phantom" : "");
			Material material;
			if (!_frames.TryGetValue(name, out material))
			{
				material = Toolbox.ResourcesManager.LoadObject<Material>(Toolbox.ResourcesManager.GetAssetTypePath(name, ResourcesManager.AssetLoadPathType.CardFrameMaterialPlus, true), false);
				_frames[name] = material;
			}
			return material;
		}
	}

	public CardFrameManager3D _3dCardFrameManager = new CardFrameManager3D();

	private Material _baseSleeveMaterial;

	/// <summary>The 2D card art material of a card: spell art for spells and amulets.</summary>
	public static Material Get2dCardMaterial(CardParameter param)
	{
		ResourcesManager.AssetLoadPathType type = param.IsFollower ? ResourcesManager.AssetLoadPathType.UnitCardMaterial : ResourcesManager.AssetLoadPathType.SpellCardMaterial;
		return Toolbox.ResourcesManager.FindCardMaterial(param.ResourceCardId, type, false, CardMaster.IsMutationCardCheck(param.BaseCardId), param.CharType);
	}

	/// <summary>The sleeve material that card backs on the screens share (the default sleeve).</summary>
	public Material GetUIBaseSleeveTexture()
	{
		if (_baseSleeveMaterial == null)
		{
			_baseSleeveMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
			_baseSleeveMaterial.mainTexture = LoadSleeveTexture(DEFAULT_SLEEVE_ID);
		}
		return _baseSleeveMaterial;
	}

	/// <summary>Shows the sleeve's texture; falls back to the default sleeve when it is missing.</summary>
	public void SetSleeveTexture(UITexture texture, long sleeveId)
	{
		if (texture == null)
		{
			return;
		}
		texture.mainTexture = LoadSleeveTexture(sleeveId) ?? LoadSleeveTexture(DEFAULT_SLEEVE_ID);
	}

	/// <summary>Shows the sleeve's still texture only, without a premium sleeve's effects.</summary>
	public void SetSleeveTextureWithoutPremium(UITexture texture, long sleeveId)
	{
		if (texture == null)
		{
			return;
		}
		texture.material = null;
		SetSleeveTexture(texture, sleeveId);
	}

	private static Texture LoadSleeveTexture(long sleeveId)
	{
		ResourcesManager resources = Toolbox.ResourcesManager;
		return resources.LoadObject<Texture>(resources.GetAssetTypePath(sleeveId.ToString(), ResourcesManager.AssetLoadPathType.SleeveTexture, true), false);
	}
}
