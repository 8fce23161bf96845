/*
 * Loads a card's material by a name built from its id and form flags.
 */
using UnityEngine;

namespace Cute
{
	public partial class ResourcesManager
	{
		//! カードのマテリアルを探す.
		public Material FindCardMaterial(int resourceCardId, AssetLoadPathType type, bool isEvolve, bool isMutation = false, CardBasePrm.CharaType charaType = CardBasePrm.CharaType.NORMAL, bool isChoiceBrave = false)
		{
			// For example, id 100, evolved and mutated, gives "100_1_m".
			string name = resourceCardId.ToString() + (isEvolve ? "_1" : "_0") + (isMutation ? "_m" : "") + (isChoiceBrave ? "_brave" : "");
			// An object path keeps its case.
			return LoadObject<Material>(GetAssetTypePath(name, type, true), false);
		}
	}
}
