using UnityEngine;

namespace Wizard.Scenario2.Resource
{
    /// <summary>
    /// Handle for a background texture used by a section-specific ending.
    /// </summary>
    public class Section20EndingHandle : ResourceHandleBase
    {
        private readonly string _assetBundleObjectPath;

        public Section20EndingHandle(string resourceId)
            : base(resourceId, $"story_{resourceId}.unity3d")
        {
            _assetBundleObjectPath = $"Story/Section20Ending/{resourceId}";
        }

        public Texture2D GetTexture()
        {
            return Cute.Toolbox.ResourcesManager.LoadObject<Texture2D>(_assetBundleObjectPath);
        }
    }
}
