/*
 * Loads a list of 2D effect prefabs by name, instantiates them under this object and plays them
 * one after another, each visible for its computed lifespan. Loading is a chain of three steps: an
 * asset group load, instantiation and shader setup. LoadResources starts this chain without
 * waiting for it. Every asset and shader path acquired along the way is kept in one list, so
 * UnloadResources can release them together and destroy the instances. PlayCoroutine needs loading
 * to have finished and Initialize to have supplied the timing parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard.ScenarioAnimation
{
    // エフェクトアニメーション
    public class BadEndingEffect : MonoBehaviour
    {
        // 再生するエフェクトの名称一覧（再生順）
        [SerializeField] private string[] _effectNames;

        private BadEndingEffectParameter _param;
        private Effect[] _effects;  // 再生対象のエフェクト一覧

        // 再生中かどうか
        public bool IsPlaying { get; private set; }

        // 初期化処理
        public void Initialize(BadEndingEffectParameter param)
        {
            _param = param;
        }

        // リソースファイルを読み込む
        public void LoadResources()
        {
            StartCoroutine(this.LoadResourcesCoroutine());
        }

        // リソースファイルを読み込む
        private IEnumerator LoadResourcesCoroutine()
        {
            // The order matters: prefabs must be loaded before they can be instantiated, and the
            // shaders are set up on the instantiated objects.
            yield return LoadEffectAssetsCoroutine();
            this.InstantiateEffects();
            yield return LoadEffectShadersCoroutine();
        }

        // リソースファイルを読み込む
        private IEnumerator LoadEffectAssetsCoroutine()
        {
            // AB読み込み
            var resManager = Toolbox.ResourcesManager;
            // Builds one path per effect name, in the same order. The whole group is loaded in a
            // single request, and its paths are kept for release.
            var paths = new List<string>();
            foreach (var name in _effectNames)
            {
                paths.Add(resManager.GetAssetTypePath(name, ResourcesManager.AssetLoadPathType.Effect2D, false));
            }

            // ロード
            yield return resManager.LoadAssetGroupAsync(paths, null, true);

            // パスを保持
            this._assetPaths.AddRange(paths);
        }

        // エフェクトを生成する
        private void InstantiateEffects()
        {
            var resManager = Toolbox.ResourcesManager;
            // The array is indexed like _effectNames, so the play order follows the serialized
            // name order.
            this._effects = new Effect[_effectNames.Length];
            for (int i = 0; i < _effectNames.Length; i++)
            {
                // エフェクト生成
                var prefab = resManager.LoadObject(resManager.GetAssetTypePath(_effectNames[i], ResourcesManager.AssetLoadPathType.Effect2D, true), true, false) as GameObject;
                var effectObject = NGUITools.AddChild(this.gameObject, prefab);

                // 生成したオブジェクトを保持
                this._effects[i] = new Effect(effectObject);
            }
        }

        // エフェクトで使われているシェーダを読み込む
        private IEnumerator LoadEffectShadersCoroutine()
        {
            // Counts outstanding shader loads. The count is raised before each request and lowered
            // by the completion callback, so the wait below ends once every callback has fired,
            // even callbacks that fire during the call itself.
            int loadCount = 0;
            foreach (var effect in this._effects)
            {
                loadCount++;
                var path = GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effect.GameObject, () => loadCount--, false, false);
                // Shader asset paths go into the same list as the prefab group, so one release
                // covers both.
                this._assetPaths.AddRange(path);
            }

            // シェーダの読み込みが終わるまで待つ
            while (loadCount > 0)
            {
                yield return null;
            }
        }

        // リソースファイルを開放する
        public void UnloadResources()
        {
            // 生成したリソースをすべて開放する
            Toolbox.ResourcesManager.RemoveAssetGroup(this._assetPaths);
            // Loading appends to this list, so without clearing it a later reload would carry the
            // old paths along.
            this._assetPaths.Clear();

            // Destroys every child of this transform, including the instantiated effects. With the
            // array dropped, PlayCoroutine cannot run until resources are loaded again.
            NGUITools.DestroyChildren(this.transform);
            this._effects = null;
        }

        // アニメーションを再生する
        public IEnumerator PlayCoroutine()
        {
            // IsPlaying turns true before the first yield, which BadEnding relies on. Every effect
            // is then hidden, so none shows before its turn.
            IsPlaying = true;

            // 開始待ち
            this.StopAllEffects();
            yield return new WaitForSeconds(this._param.BeginWaitTimeSec);

            // エフェクト再生
            foreach (var effect in _effects)
            {
                // Effects play strictly in sequence. Example: a begin wait of 1 s, lifespans of 2
                // s and 3 s, and an end wait of 0.5 s give 6.5 s in total.
                yield return PlayEffectCoroutine(effect);
            }

            // 終了待ち
            yield return new WaitForSeconds(this._param.EndWaitTimeSec);

            IsPlaying = false;
        }

        // エフェクトを再生する
        private IEnumerator PlayEffectCoroutine(Effect effect)
        {
            effect.SetActive(true);
            // Each effect is shown for its LifeSpan and then hidden, so the next one starts only
            // after this one is gone.
            yield return new WaitForSeconds(effect.LifeSpan);
            effect.SetActive(false);
        }

        // すべてのエフェクトを停止状態にする
        private void StopAllEffects()
        {
            foreach (var effect in this._effects)
            {
                effect.SetActive(false);
            }
        }

        /// <summary>
        /// Holds every path acquired while loading, from both the prefab group and the shader
        /// setup. It is created once and emptied by UnloadResources.
        /// </summary>
        private readonly List<string> _assetPaths = new List<string>();
    }

    /// <summary>
    /// Timing values for the effect chain, edited in the Inspector through BadEnding and passed in
    /// through Initialize.
    /// </summary>
    [Serializable]
    public class BadEndingEffectParameter
    {
        public float BeginWaitTimeSec;  // 開始待ち（演出の一番初めから起算）
        public float EndWaitTimeSec;    // 終了待ち（アニメーションが終わってから演出終了するまで）
    }
}
