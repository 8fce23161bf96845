/*
 * Maps an ending still id to the bundle "story_<id>.unity3d" and the object path
 * "Story/EndingStill/<id>", using the same bundle naming as the other story handles. GetSprite
 * loads that object as a Sprite.
 */
using UnityEngine;

namespace Wizard.Scenario2.Resource
{
    public class EndingStillHandle : ResourceHandleBase
    {
        //
        // Properties
        //
        private readonly string _assetBundleObjectPath;

        //
        // Impl.
        //
        public EndingStillHandle(string resourceId) : base(resourceId, $"story_{resourceId}.unity3d")
        {
            _assetBundleObjectPath = $"Story/EndingStill/{resourceId}";
        }

        public Sprite GetSprite()
        {
            return Cute.Toolbox.ResourcesManager.LoadObject<Sprite>(_assetBundleObjectPath);
        }
    }
}
