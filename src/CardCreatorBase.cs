/*
 * Builds the materials of card meshes and of the leader's field mesh: a card mesh holds the rarity
 * base, the card art and the class icon in material slots 0, 1 and 2, and only slots 1 and 2 are
 * replaced. Class icon materials sit in one static cache per clan, so every card of a class shares
 * a single material.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// カードの3Dオブジェクトのマテリアルを組み立てる
/// カードのメッシュはマテリアルの枠を (レアリティの台紙, カードの絵, クラスのアイコン) の順に持つ。
/// クラスのアイコンのマテリアルはクラスごとに1つを共有する。
/// </summary>
public abstract class CardCreatorBase
{
	private const string CLASS_ICON_SHADER = "Unlit/Transparent";
	protected const int CARD_MATERIAL_INDEX = 1;
	protected const int CLASS_ICON_MATERIAL_INDEX = 2;

	/// <summary>
	/// Static, so the cache is shared by all subclasses and outlives any one creator; entries are
	/// only replaced, never removed here.
	/// </summary>
	private static readonly Dictionary<CardBasePrm.ClanType, Material> _sharedClassIconMaterials = new Dictionary<CardBasePrm.ClanType, Material>();

	/// <summary>クラスのアイコンのマテリアル (クラスごとに共有)</summary>
	public static Material GetSharedClassIconMaterial(CardBasePrm.ClanType clan)
	{
		Material material;
		// A cached material that Unity has destroyed compares equal to null, so it is rebuilt and
		// replaces the stale entry.
		if (!_sharedClassIconMaterials.TryGetValue(clan, out material) || material == null)
		{
			material = new Material(Shader.Find(CLASS_ICON_SHADER));
			material.name = "ClassIcon_" + (int)clan;
			material.mainTexture = ClassCharaPrm.GetClassIconTexture((int)clan);
			_sharedClassIconMaterials[clan] = material;
		}
		return material;
	}

	/// <summary>
	/// リーダーの陣地のメッシュ: 枠とキャラクターの絵を貼り、外側のメッシュには枠を貼る
	/// </summary>
	public static void SetupClassMaterialToCenterCharacterMesh(MeshRenderer meshRenderer, MeshRenderer outlineRenderer, Material charaMaterial, Material frameMaterial)
	{
		// With a frame the mesh gets two slots, frame then character; without one it gets the
		// character alone.
		meshRenderer.sharedMaterials = frameMaterial != null
			? new[] { frameMaterial, charaMaterial }
			: new[] { charaMaterial };
		if (outlineRenderer != null && frameMaterial != null)
		{
			outlineRenderer.sharedMaterial = frameMaterial;
		}
	}

	/// <summary>
	/// カードのメッシュ (各LODの最初のレンダラー) のカードの絵とクラスのアイコンを差し替える。台紙はメッシュのものを残す。
	/// </summary>
	protected static void SetupCardMaterialToCardMesh(Transform cardObj, CardParameter parameter, Material cardMaterial)
	{
		var lodGroup = cardObj.GetComponent<LODGroup>();
		if (lodGroup == null)
		{
			SetupCardMaterialToRenderer(cardObj.GetComponent<Renderer>(), parameter, cardMaterial);
			return;
		}
		foreach (var lod in lodGroup.GetLODs())
		{
			// LOD levels with no renderers are skipped, and only the first renderer of each level
			// is changed.
			if (lod.renderers != null && lod.renderers.Length > 0)
			{
				SetupCardMaterialToRenderer(lod.renderers[0], parameter, cardMaterial);
			}
		}
	}

	private static void SetupCardMaterialToRenderer(Renderer renderer, CardParameter parameter, Material cardMaterial)
	{
		if (renderer == null)
		{
			return;
		}
		var materials = renderer.sharedMaterials;
		// Example: a renderer with one material is grown to three; slot 0 keeps the base, and the
		// new slots 1 and 2 take the art and the icon.
		if (materials.Length <= CLASS_ICON_MATERIAL_INDEX)
		{
			System.Array.Resize(ref materials, CLASS_ICON_MATERIAL_INDEX + 1);
		}
		materials[CARD_MATERIAL_INDEX] = cardMaterial;
		materials[CLASS_ICON_MATERIAL_INDEX] = GetSharedClassIconMaterial(parameter.Clan);
		renderer.sharedMaterials = materials;
	}
}
