/*
 * Loads and unloads the asset bundles behind resource handles and keeps track of what is loaded.
 * Sync and async loads both go through one coroutine, which merges the handles' paths, fetches
 * only the paths not yet loaded and flags the handles as loaded. For effect handles it also loads
 * particle materials by briefly instantiating each effect. UnloadAll releases everything, while
 * the type-specific unloads release only param master, text master or subtitle handles.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Scenario2.Resource
{
    public class ResourceManager : MonoBehaviour
    {
        //
        // Properties
        //
        private readonly List<string> _loadedPaths = new List<string>();
        /// <summary>
        /// Holds every handle passed to a load, including those whose paths were already loaded, so
        /// that unloads can clear their flags.
        /// </summary>
        private readonly List<IResourceHandle> _loadedHandles = new List<IResourceHandle>();

        /// <summary>
        /// Effect bundle paths whose materials were already loaded; this list stops an effect from
        /// being instantiated twice, and it is cleared only through UnloadAll.
        /// </summary>
        private readonly List<string> _loadedEffectPaths = new List<string>();
        private readonly List<string> _loadedEffectMaterialPaths = new List<string>();

        /// <summary>
        /// True from the start of a load until its effect materials are done.
        /// </summary>
        public bool IsLoading { get; private set; }

        //
        // Methods
        //
        public IEnumerator LoadSyncCoroutine(IResourceHandle handle)
        {
            yield return LoadSyncCoroutine(new[] {handle});
        }

        /// <summary>
        /// Sync and async loads differ only in which Cute.Toolbox loader is passed in; both still
        /// run as coroutines.
        /// </summary>
        public IEnumerator LoadSyncCoroutine(IReadOnlyList<IResourceHandle> handles)
        {
            yield return LoadCoroutine(
                handles, 
                loadList =>
                {
                    return Cute.Toolbox.ResourcesManager.LoadAssetGroupSync(loadList);
                });
        }

        public IEnumerator LoadAsyncCoroutine(IResourceHandle handle)
        {
            yield return LoadAsyncCoroutine(new[] { handle });
        }

        public IEnumerator LoadAsyncCoroutine(IReadOnlyList<IResourceHandle> handle)
        {
            yield return LoadCoroutine(
                handle,
                loadList =>
                {
                    return Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList);
                });
        }

        private IEnumerator LoadCoroutine(IReadOnlyList<IResourceHandle> handles, System.Func<List<string>, IEnumerator> loadCoroutineFunc)
        {
            IsLoading = true;

            // 対象となるパスを取得する
            var paths =
                handles
                    .SelectMany(x => x.ResourcePaths)
                    .Distinct()
                    .Except(_loadedPaths)
                    .ToList();

            // アセットバンドルをロードする
            if (paths.Any())
            {
                // Example: handles with paths {a, b} and {b, c}, while a is already loaded, give
                // the list {b, c}. When every path is already loaded nothing is fetched, but the
                // handles are still flagged as loaded.
                yield return loadCoroutineFunc(paths);
            }

            // ロード済みフラグをONにする
            foreach (var handle in handles)
                handle.IsLoaded = true;

            // ロード済みのリストに追加する
            _loadedPaths.AddRange(paths);
            // _loadedPaths stays free of duplicates because only new, distinct paths are added,
            // which lets Unload remove each path with a single Remove call.
            _loadedHandles.AddRange(handles);

            // Effectマテリアルを読み込む
            var effectHandles = handles.Select(x => x as EffectHandle).Where(x => x != null).ToArray();
            if (effectHandles.Any())
            {
                // Runs after the bundles are loaded, because it instantiates each effect from its
                // prefab.
                yield return LoadEffectMaterialsCoroutine(effectHandles);
            }
            
            IsLoading = false;
        }

        /// <summary>
        /// <para>全てアンロードする</para>
        /// </summary>
        public void UnloadAll()
        {
            // AssetBundleを全てアンロードする
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedPaths);

            // ロード済み一覧をクリアする
            _loadedPaths.Clear();

            // ロード済みフラグをOFFにする
            _loadedHandles.ForEach(x => x.IsLoaded = false);

            // ロード済み一覧をクリアする
            _loadedHandles.Clear();

            // Effectマテリアルを削除する
            UnloadAllEffectMaterials();
        }

        /// <summary>
        /// Releases only handles of type T. Their distinct paths are removed from the bundle group
        /// and from the tracking list, and each handle is flagged as unloaded and dropped from the
        /// list.
        /// </summary>
        private void Unload<T>() where T : class, IResourceHandle
        {
            // アンロード対象のハンドルを取得する
            var unloadHandles = _loadedHandles.Where(x => x is T).ToList();

            // アンロード対象のパスを取得する
            var unloadPaths =
                unloadHandles.SelectMany(x => x.ResourcePaths).Distinct().ToList();

            // アセットバンドルをアンロードする
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(unloadPaths);

            // アンロードしたパスを管理リストから削除する
            foreach (var unloadPath in unloadPaths)
            {
                _loadedPaths.Remove(unloadPath);
            }

            // アンロードしたハンドルのロード済みフラグをOFFにする
            foreach (var unloadHandle in unloadHandles)
            {
                unloadHandle.IsLoaded = false;
                _loadedHandles.Remove(unloadHandle);
            }
        }

        public void UnloadAllParamMasters()
        {
            Unload<ParamMasterHandle>();
        }

        public void UnloadAllTextMasters()
        {
            Unload<TextMasterHandle>();
        }

        public void UnloadAllMovieSubtitles()
        {
            Unload<MovieSubtitleHandle>();
        }

        /// <summary>
        /// <para>Effectマテリアルを読み込む</para>
        /// </summary>
        private IEnumerator LoadEffectMaterialsCoroutine(IReadOnlyList<EffectHandle> effectHandles)
        {
            // Each effect not seen before is instantiated inactive under this object so that the
            // effect manager can load its materials, and it is destroyed once that finishes.
            var effects = new List<GameObject>();

            // Effectをインスタンス化してリストに詰める
            foreach (var effectHandle in effectHandles)
            {
                var paths = effectHandle.ResourcePaths;

                // 読み込み済みならスキップ
                if (paths.All(x => _loadedEffectPaths.Contains(x)))
                {
                    continue;
                }

                // The paths are recorded before instantiating, so a second handle for the same
                // effect in this batch is skipped too.
                _loadedEffectPaths.AddRange(paths);

                // Effectをインスタンス化して非アクティブにする
                var effect = NGUITools.AddChild(gameObject, effectHandle.GetPrefab());
                effect.SetActive(false);

                // リストに追加する
                effects.Add(effect);
            }

            // Effectマテリアルを読み込む
            var isLoading = true;
            var materialPaths = GameMgr.GetIns()
                .GetEffectMgr()
                .SetUIParticleShader(effects, () => { isLoading = false; }, false);
            // Polls once per frame until the effect manager's callback reports that the materials
            // are loaded.
            while (isLoading)
                yield return null;

            // Effectインスタンスを削除する
            foreach (var effect in effects)
                Destroy(effect);

            // ロード済みのリストに追加する
            _loadedEffectMaterialPaths.AddRange(materialPaths);
        }

        /// <summary>
        /// <para>Effectマテリアルを削除する</para>
        /// </summary>
        private void UnloadAllEffectMaterials()
        {
            // Clearing the seen paths lets the next load instantiate effects again and reload
            // their materials.
            _loadedEffectPaths.Clear();
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedEffectMaterialPaths);
            _loadedEffectMaterialPaths.Clear();
        }
    }
}
