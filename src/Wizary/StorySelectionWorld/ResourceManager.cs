/*
 * Loads and owns the assets for the story selection world screen, and hands out textures and
 * effect copies from them. LoadCoroutine builds one path list from the background, each world's
 * off and on panel textures, and each section's off and on button textures. It loads that list as
 * a group and records the paths so that OnDestroy removes the same group. The appearance effect is
 * loaded only when some section asks for it, and its assets are recorded the same way. The texture
 * getters and CreateAnotherEndingAppearanceEffect rely on LoadCoroutine having run for the same
 * world data.
 */
using Cute;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Story;

namespace Wizary.StorySelectionWorld
{
    public sealed class ResourceManager : MonoBehaviour
    {
        private static readonly string BACKGROUND_TEXTURE_NAME = "bg_shop";
        private static readonly string ANOTHER_ENDING_APPEARANCE_EFFECT_NAME = "scn_story_select_another_bright_1";

        /// <summary>
        /// Holds every path added through a load callback. UnloadAssets releases exactly this list
        /// and then empties it, so a second call has nothing to remove.
        /// </summary>
        private readonly List<string> _loadedAssets = new List<string>();
        /// <summary>
        /// Template effect instance kept under this object. It stays null when no section has the
        /// appearance flag, so copies should only be requested for flagged sections, as
        /// SectionButtonView does.
        /// </summary>
        private GameObject _anotherEndingAppearanceEffectOriginal;

        private void OnDestroy()
        {
            UnloadAssets();
        }

        private void UnloadAssets()
        {
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadedAssets);
            _loadedAssets.Clear();
        }

        public IEnumerator LoadCoroutine(IReadOnlyList<StoryWorldData> worldDatas)
        {
            // ToList turns the lazy query into one list, so the group that is loaded and the paths
            // recorded in the callback are the same entries. Duplicates are not removed: two
            // sections that share a texture name add the same path twice.
            var loadPaths = GetLoadPaths(worldDatas).ToList();
            yield return Toolbox.ResourcesManager.LoadAssetGroupAsync(loadPaths, () =>
            {
                _loadedAssets.AddRange(loadPaths);
            }, true);
            // Checks every section of every world; one flagged section is enough to load the
            // effect.
            if (worldDatas.SelectMany(x => x.SectionDatas).Any(x => x.IsPlayAnotherEndingAppearanceAnimation))
            {
                yield return EffectMgr.LoadAndInstantiate2dEffectCoroutine(
                    ANOTHER_ENDING_APPEARANCE_EFFECT_NAME,
                    (createdEffect, loadedAssets) =>
                    {
                        _anotherEndingAppearanceEffectOriginal = createdEffect;
                        // Parenting the template under this object means it is destroyed together
                        // with the manager.
                        createdEffect.transform.parent = transform;
                        _loadedAssets.AddRange(loadedAssets);
                    });
            }
        }

        /// <summary>
        /// Example: one world with two sections yields 1 background path, 2 panel paths and 4
        /// button paths, 7 in all and in that order.
        /// </summary>
        private static IEnumerable<string> GetLoadPaths(IReadOnlyList<StoryWorldData> worldDatas)
        {
            return GetBackgroundTextureLoadPaths()
                .Concat(GetWorldPanelTextureLoadPaths(worldDatas))
                .Concat(GetSectionButtonTextureLoadPaths(worldDatas));
        }

        private static IEnumerable<string> GetBackgroundTextureLoadPaths()
        {
            yield return GetBackgroundTexturePath(isFetch: false);
        }

        private static string GetBackgroundTexturePath(bool isFetch)
        {
            return Toolbox.ResourcesManager.GetAssetTypePath(
                BACKGROUND_TEXTURE_NAME, ResourcesManager.AssetLoadPathType.Background, isFetch);
        }

        /// <summary>
        /// Uses the same name and path type as the load path but with isFetch true. The as cast
        /// gives null if the object found is not a Texture.
        /// </summary>
        public Texture GetBackgroundTexture()
        {
            return Toolbox.ResourcesManager.LoadObject(GetBackgroundTexturePath(isFetch: true), isThrownException: true) as Texture;
        }

        private static IEnumerable<string> GetWorldPanelTextureLoadPaths(IReadOnlyList<StoryWorldData> worldDatas)
        {
            return worldDatas
                .SelectMany(worldData => new[]{ worldData.OffStatePanelTextureName, worldData.OnStatePanelTextureName })
                .Select(textureName => GetWorldPanelTexturePath(textureName, isFetch: false));
        }

        private static string GetWorldPanelTexturePath(string textureName, bool isFetch)
        {
            return Toolbox.ResourcesManager.GetAssetTypePath(
                textureName, ResourcesManager.AssetLoadPathType.StorySelectWorldPanel, isFetch);
        }

        /// <summary>
        /// Expects a world's OffStatePanelTextureName or OnStatePanelTextureName, matching the
        /// paths built in GetWorldPanelTextureLoadPaths.
        /// </summary>
        public Texture GetWorldPanelTexture(string textureName)
        {
            return Toolbox.ResourcesManager.LoadObject(GetWorldPanelTexturePath(textureName, isFetch: true), isThrownException: true) as Texture;
        }

        private static IEnumerable<string> GetSectionButtonTextureLoadPaths(IReadOnlyList<StoryWorldData> worldDatas)
        {
            return worldDatas
                .SelectMany(worldData => worldData.SectionDatas)
                .SelectMany(sectionData => new[]{ sectionData.OffStateButtonTextureName, sectionData.OnStateButtonTextureName })
                .Select(textureName => GetSectionButtonTexturePath(textureName, isFetch: false));
        }

        private static string GetSectionButtonTexturePath(string textureName, bool isFetch)
        {
            return Toolbox.ResourcesManager.GetAssetTypePath(
                textureName, ResourcesManager.AssetLoadPathType.UiStory, isFetch);
        }

        /// <summary>
        /// Expects a section's OffStateButtonTextureName or OnStateButtonTextureName, matching the
        /// paths built in GetSectionButtonTextureLoadPaths.
        /// </summary>
        public Texture GetSectionButtonTexture(string textureName)
        {
            return Toolbox.ResourcesManager.LoadObject(GetSectionButtonTexturePath(textureName, isFetch: true), isThrownException: true) as Texture;
        }

        public GameObject CreateAnotherEndingAppearanceEffect()
        {
            // Each call makes a new copy of the template. The copy has no parent until
            // SectionButton.InitEffect attaches it.
            return Instantiate(_anotherEndingAppearanceEffectOriginal);
        }
    }
}
