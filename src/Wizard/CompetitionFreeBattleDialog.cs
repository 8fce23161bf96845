/*
 * Resolves a texture name to its UI download asset path, loads it and shows it in the serialized
 * UITexture. If the loaded object is not a Texture, the `as` cast assigns null.
 */
using UnityEngine;
using Cute;

namespace Wizard
{
	public class CompetitionFreeBattleDialog : MonoBehaviour
	{
        [SerializeField]
        private UITexture _texture;

        public void Init(string textureName)
        {
            ResourcesManager resourcesMgr = Toolbox.ResourcesManager;
            string path = resourcesMgr.GetAssetTypePath(textureName, ResourcesManager.AssetLoadPathType.UiDownLoad, true);
            _texture.mainTexture = resourcesMgr.LoadObject(path, true) as Texture;
        }
    }
}   // namespace Wizard
