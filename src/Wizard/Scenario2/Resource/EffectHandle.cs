/*
 * Maps an effect id to the bundle "effect_<id>.unity3d" and the path "Effect/Effects/<id>".
 * ResourceManager calls GetPrefab after loading, to instantiate the effect and load its materials.
 */
using UnityEngine;

namespace Wizard.Scenario2.Resource
{
    public class EffectHandle : ResourceHandleBase
    {
        private readonly string _assetBundleObjectPath;

        public EffectHandle(string resourceId)
            : base(resourceId, $"effect_{resourceId}.unity3d")
        {
            _assetBundleObjectPath = $"Effect/Effects/{resourceId}";
        }

        public GameObject GetPrefab()
        {
            return Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(_assetBundleObjectPath);
        }
    }
}
