/*
 * Maps a background id to the bundle "story_<id>.unity3d" and the object path
 * "Story/Background/<id>". GetTexture loads that object as a Texture2D.
 */
using UnityEngine;

namespace Wizard.Scenario2.Resource
{
    public class BackgroundHandle : ResourceHandleBase
    {
        private readonly string _assetBundleObjectPath; 
        public BackgroundHandle(string resourceId)
            : base(resourceId, $"story_{resourceId}.unity3d")
        {
            _assetBundleObjectPath = $"Story/Background/{resourceId}";
        }

        public Texture2D GetTexture()
        {
            return Cute.Toolbox.ResourcesManager.LoadObject<Texture2D>(_assetBundleObjectPath);
        }
    }
}
