/*
 * Maps a character id to the bundle "story_<id>.unity3d" and the object path
 * "Story/Character/<id>". GetPrefab loads that object as a GameObject.
 */
using UnityEngine;

namespace Wizard.Scenario2.Resource
{
    public class CharacterHandle : ResourceHandleBase
    {
        public CharacterHandle(string resourceId)
            : base(resourceId, $"story_{resourceId}.unity3d") 
        {
            _assetBundleObjectPath = $"Story/Character/{resourceId}";
        }

        private readonly string _assetBundleObjectPath;

        public GameObject GetPrefab()
        {
            return Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(_assetBundleObjectPath);
        }
    }
}
