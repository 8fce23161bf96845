/*
 * Locates a scenario parameter text for an id by choosing between two pairs of bundle name and
 * object path. GetText loads the chosen TextAsset and returns its contents.
 */
using UnityEngine;

namespace Wizard.Scenario2.Resource
{
    public class ParamMasterHandle : ResourceHandleBase
    {
        //
        // Properties
        //
        private readonly string _assetBundleObjectPath;

        //
        // Impl.
        //
        public ParamMasterHandle(string resourceId, bool isDifferenceData)
            : base(
                resourceId,
                isDifferenceData
                    ? $"storylang_scenario_param_diff_{resourceId}.unity3d"
                    : $"story_scenario_param_{resourceId}.unity3d")
        {
            // The same flag picks both names, so the bundle and the object path always come from
            // one pair: true selects the storylang diff pair and false the story param pair.
            _assetBundleObjectPath = isDifferenceData
                ? $"Storylang/ParamDiff/scenario_param_diff_{resourceId}"
                : $"Story/Param/scenario_param_{resourceId}";
        }

        public string GetText()
        {
            return Cute.Toolbox.ResourcesManager.LoadObject<TextAsset>(_assetBundleObjectPath).text;
        }
    }
}
