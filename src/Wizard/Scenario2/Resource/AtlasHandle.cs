/*
 * Maps an atlas id to a bundle name and an object path, lowercasing only the bundle name: "Foo"
 * gives "ui_foo.unity3d" and "Ui/TextureAtlas/Foo/Foo". GetAtlas returns the UIAtlas component of
 * that prefab.
 */
using UnityEngine;

namespace Wizard.Scenario2.Resource
{
    public class AtlasHandle : ResourceHandleBase
    {
        private readonly string _assetBundleObjectPath;

        public AtlasHandle(string resourceId)
            : base(resourceId, $"ui_{resourceId.ToLower()}.unity3d")
        {
            _assetBundleObjectPath = $"Ui/TextureAtlas/{resourceId}/{resourceId}";
        }

        public UIAtlas GetAtlas()
        {
            return Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(_assetBundleObjectPath).GetComponent<UIAtlas>();
        }
    }
}
