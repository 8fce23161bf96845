using UnityEngine;
using Wizard;

/// <summary>
/// アミュレットのカードの3Dオブジェクトの絵を貼る
/// </summary>
public class FieldCardCreator : CardCreatorBase
{
	public static void SetupFieldCardMaterialToCardMesh(Transform cardObj, CardParameter parameter, Material cardMaterial)
	{
		SetupCardMaterialToCardMesh(cardObj, parameter, cardMaterial);
	}
}
