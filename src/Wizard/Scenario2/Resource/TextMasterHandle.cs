using UnityEngine;

namespace Wizard.Scenario2.Resource
{
    /// <summary>
    /// Handle for the scenario's text data, which is loaded from a language-specific bundle.
    /// </summary>
    public class TextMasterHandle : ResourceHandleBase
    {
        //
        // Properties
        //
        private readonly string _assetBundleObjectPath;

        //
        // Impl.
        //
        public TextMasterHandle(string resourceId) 
            : base(resourceId, $"storylang_scenario_text_{resourceId}.unity3d")
        {
            _assetBundleObjectPath = $"Storylang/Text/scenario_text_{resourceId}";
        }

        public string GetText()
        {
            // Throws if the bundle is not loaded, because .text is read from the returned object
            // without a null check.
            return Cute.Toolbox.ResourcesManager.LoadObject<TextAsset>(_assetBundleObjectPath).text;
        }
    }
}
