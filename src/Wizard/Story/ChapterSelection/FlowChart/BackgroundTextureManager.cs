/*
 * Loads background textures by id into a dictionary and shows one of them on a UITexture. Each
 * load coroutine loads the asset by its load path, fetches the texture through its fetch path, and
 * records the load path so Clear can release the paths as one group. SetTexture only works for ids
 * that are already loaded.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
// using ResourcesManager = Cute.Toolbox.ResourcesManager;  (an alias can't name Toolbox's field; the static using inside the namespace gives the manager)

namespace Wizard.Story.ChapterSelection.FlowChart
{
	using static Cute.Toolbox;
    public class BackgroundTextureManager : MonoBehaviour
    {
        [SerializeField]
        private UITexture _uiTexture;

        private readonly List<string> _loadedAssets = new List<string>();
        private readonly Dictionary<string, Texture> _textureDict = new Dictionary<string, Texture>();
        /// <summary>
        /// The id shown now. Clear resets it to null, so the next SetTexture assigns the texture
        /// again even for the same id.
        /// </summary>
        private string _currentTextureId;

        private void OnDestroy()
        {
            Clear();
        }

        public void Clear()
        {
            // Only the dictionary references are dropped here; the assets are released through
            // RemoveAssetGroup below.
            _textureDict.Clear();
            _currentTextureId = null;

            ResourcesManager.RemoveAssetGroup(_loadedAssets);
            _loadedAssets.Clear();
        }

        public IEnumerator LoadTextureCoroutine(string textureId, System.Action finishCallback)
        {
            // Two paths come from one id. The load path (isFetch false) is loaded and later
            // released, and the fetch path (isFetch true) is what LoadObject reads.
            var path = GetTexturePath(textureId, false);
            yield return ResourcesManager.LoadAssetAsync(path, () =>
            {
                var texture = ResourcesManager.LoadObject(GetTexturePath(textureId, true), true) as Texture;
                _textureDict.Add(textureId, texture);
                _loadedAssets.Add(path);
            });

            finishCallback.Call();
        }

        public IEnumerator LoadTexturesCoroutine(IReadOnlyList<string> textureIds, System.Action finishCallback)
        {
            var paths = textureIds.Select(x => GetTexturePath(x, false)).ToList();
            yield return ResourcesManager.LoadAssetGroupAsync(paths, () =>
            {
                for (var i = 0; i < textureIds.Count; i++)
                {
                    var textureId = textureIds[i];
                    var texture = ResourcesManager.LoadObject(GetTexturePath(textureId, true), true) as Texture;
                    // Add throws if an id is already present, including one that appears twice in
                    // textureIds.
                    _textureDict.Add(textureId, texture);
                }

                _loadedAssets.AddRange(paths);
            });

            finishCallback.Call();
        }

        public void SetTexture(string textureId)
        {
            if (_currentTextureId == textureId) return;

            // Throws KeyNotFoundException if the id was not loaded first.
            _uiTexture.mainTexture = _textureDict[textureId];
            _currentTextureId = textureId;
        }

        private static string GetTexturePath(string textureId, bool isFetch)
        {
            const Cute.ResourcesManager.AssetLoadPathType pathType = Cute.ResourcesManager.AssetLoadPathType.Background;
            return ResourcesManager.GetAssetTypePath(textureId, pathType, isFetch);
        }
    }
}
