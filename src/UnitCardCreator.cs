/*
 * Hands a card object, its parameters and a material unchanged to the base class's card-mesh
 * setup.
 */
using UnityEngine;
using Wizard;

/// <summary>
/// フォロワーのカードの3Dオブジェクトの絵を貼る
/// </summary>
public class UnitCardCreator : CardCreatorBase
{
	public static void SetupUnitCardMaterialToCardMesh(Transform cardObj, CardParameter parameter, Material cardMaterial)
	{
		SetupCardMaterialToCardMesh(cardObj, parameter, cardMaterial);
	}
}
