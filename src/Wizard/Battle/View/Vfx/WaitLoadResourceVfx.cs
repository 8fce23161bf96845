/*
 * Starts an asynchronous load of one or more resource paths as soon as it is constructed, and ends
 * on the first Update after the load completes. The single-path form runs its callback from Update
 * as the vfx ends. The multi-path form runs its callback inside the load completion. On
 * completion, the paths are also appended to the resource manager's battle asset path list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// リソースの読み込みを完了したら終了するVFX
    /// </summary>
    public class WaitLoadResourceVfx : VfxBase
    {
        public List<string> ResourcePaths { get; private set; } = new List<string>();
        private bool m_finishedResourcesLoading;
        private readonly System.Action m_callback;
        private readonly System.Action _callbackImmediately;

        /// <summary>
        /// １つのリソースを読み込むとき
        /// </summary>
        public WaitLoadResourceVfx(string resourcePath, System.Action callback = null)
        {
            ResourcePaths.Add(resourcePath);
            m_callback = callback;

            OpeningVfx.OpenningLogStep = "WaitLoadResourceVfx" + resourcePath;

            StartLoad(new string[] { resourcePath });
        }

        /// <summary>
        /// 複数のリソースをまとめて読み込むとき
        /// </summary>
        public WaitLoadResourceVfx(IEnumerable<string> resourcePathCollection, System.Action callbackImmediately = null)
        {
            ResourcePaths.AddRange(resourcePathCollection);
            _callbackImmediately = callbackImmediately;

            StartLoad(resourcePathCollection);
        }

        private void StartLoad(IEnumerable<string> resourcePathCollection)
        {
            // Loading begins in the constructor, so it may finish before the vfx is played; the
            // flag holds that result until Update sees it.
            Cute.Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupAsync(resourcePathCollection.ToList(), () =>
            {
                m_finishedResourcesLoading = true;
                // Only the multi-path constructor sets this field, so with a single path it stays
                // null here.
                _callbackImmediately.Call();
                Cute.Toolbox.ResourcesManager.BattleListAssetPathList.AddRange(resourcePathCollection.ToList());
            }, true);
        }

        public override void Update(float dt, List<IEffectVfx> effectVfxList)
        {
            base.Update(dt, effectVfxList);

            if (m_finishedResourcesLoading == true)
            {
                // Only the single-path constructor sets this callback, so it runs here on the
                // Update that ends the vfx, not when loading completes.
                m_callback.Call();
                IsEnd = true;
            }
        }
    }
}
