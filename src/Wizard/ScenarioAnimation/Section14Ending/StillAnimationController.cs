/*
 * Builds and plays a set of still-image animations from serialized parameters. CreateAnimations
 * starts a coroutine that loads every still sprite as one asset group. It then clones the prefab
 * once per parameter under this object, initializes each clone, and sets IsCreatedAnimations when
 * done. Play starts every animation's coroutine at once, and each one times itself through its own
 * start delay. DestroyAnimations releases the loaded sprites and destroys the clones.
 */
using System.Collections;
using System.Collections.Generic;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard.ScenarioAnimation.Section14Ending
{
    /// <summary>
    /// 静止絵アニメーションの制御.
    /// </summary>
    public class StillAnimationController : MonoBehaviour
    {
        [SerializeField]
        private StillAnimation _animationPrefab = null;

        [SerializeField]
        private CommonParameter _commonParam = null;

        [SerializeField]
        private StillParameter[] _stillParams = null;

        /// <summary>
        /// Clones in _stillParams order; null before creation and after DestroyAnimations, and both
        /// Play and DestroyAnimations loop over it.
        /// </summary>
        private StillAnimation[] _animations;

        /// <summary>
        /// Serves as both the load list for the group load and the release list for
        /// DestroyAnimations.
        /// </summary>
        private readonly List<string> _assetPaths = new List<string>();

        public bool IsCreatedAnimations { get; private set; }

        private void Awake()
        {
        }

        /// <summary>
        /// 各アニメーションを生成.
        /// </summary>
        public void CreateAnimations()
        {
            // Returns at once; creation finishes in a later frame, when IsCreatedAnimations turns
            // true.
            StartCoroutine(CreateAnimationsCoroutine());
        }

        /// <summary>
        /// 各アニメーションを破棄.
        /// </summary>
        public void DestroyAnimations()
        {
            ResourcesManager.RemoveAssetGroup(_assetPaths);
            _assetPaths.Clear();
            foreach (StillAnimation animation in _animations)
            {
                Object.Destroy(animation.gameObject);
            }

            _animations = null;
            IsCreatedAnimations = false;
        }

        /// <summary>
        /// 各静止絵アニメーションの再生.
        /// </summary>
        public void Play()
        {
            foreach (StillAnimation animation in _animations)
            {
                // The coroutines run on this controller rather than on each animation, so their
                // lifetime follows the controller.
                StartCoroutine(animation.PlayCoroutine());
            }
        }

        private IEnumerator CreateAnimationsCoroutine()
        {
            yield return LoadAssetsCoroutine();

            InstantiateAnimations();

            IsCreatedAnimations = true;
        }

        private IEnumerator LoadAssetsCoroutine()
        {
            // アセットパス一覧の生成.
            foreach (StillParameter stillParam in _stillParams)
            {
                _assetPaths.Add(
                    ResourcesManager.GetAssetTypePath(
                        stillParam.SpriteName,
                        Cute.ResourcesManager.AssetLoadPathType.StoryEndingStill,
                        false));
            }

            // Instantiation uses these sprites, so it must wait for this load to finish.
            yield return ResourcesManager.LoadAssetGroupAsync(_assetPaths, null, true);
        }

        /// <summary>
        /// 各静止絵に対応したアニメーションを生成.
        /// </summary>
        private void InstantiateAnimations()
        {
            // The prefab is active only while cloning, so each clone starts active and runs Awake;
            // it is then deactivated again so the template stays hidden.
            _animationPrefab.gameObject.SetActive(true);

            _animations = new StillAnimation[_stillParams.Length];
            for (int i = 0; i < _stillParams.Length; ++i)
            {
                _animations[i] = InstantiateAnimation(_stillParams[i]);
            }

            _animationPrefab.gameObject.SetActive(false);
        }

        /// <summary>
        /// 静止絵に対応したアニメーションを生成.
        /// </summary>
        /// <param name="stillParam">アニメーションパラメーター.</param>
        /// <returns>静止絵のアニメーション.</returns>
        private StillAnimation InstantiateAnimation(StillParameter stillParam)
        {
            Sprite sprite = ResourcesManager.LoadObject<Sprite>(
                ResourcesManager.GetAssetTypePath(
                    stillParam.SpriteName,
                    Cute.ResourcesManager.AssetLoadPathType.StoryEndingStill,
                    true),
                true,
                false);

            // AddChild parents the clone under this controller; Init uses the sprite loaded just
            // above.
            StillAnimation animation = NGUITools.AddChild(gameObject, _animationPrefab.gameObject).GetComponent<StillAnimation>();
            animation.Init(_commonParam, stillParam, sprite);
            return animation;
        }
    }
}
