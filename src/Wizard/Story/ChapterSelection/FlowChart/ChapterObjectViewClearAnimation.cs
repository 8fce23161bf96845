/*
 * Runs the clear sequence for a chapter that has just been cleared on the flow chart.
 * PrepareCoroutine stores the cleared chapter, the next chapter and the chapters that animate
 * alongside it. It then snaps the camera to the cleared chapter, sets up their pre-clear states
 * and loads the clear effect. PlayClearAnimationCoroutine plays that effect on the cleared
 * chapter, and PlayClearFocusAnimationCoroutine moves focus on to the next chapter. Both play
 * methods read the fields PrepareCoroutine sets, so it has to run first. The asset names collected
 * while loading are kept until OnDestroy releases them as one group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Wizard.Story.ChapterSelection.FlowChart
{
    using static Cute.Toolbox;
    public class ChapterObjectViewClearAnimation : MonoBehaviour
    {
        // クリアしたチャプター演出用のエフェクトのsorting orderの値。カメラが画面範囲を越えたところに移動する演出があり、
        // 光のエフェクトが当たる箇所に本来ではありえない箇所のチャプターが表示されてしまっていたことへの対策
        private static readonly int CLEAR_EFFECT_SORTING_ORDER = 41;

        /// <summary>
        /// Names of assets loaded for the clear effect. The PrepareCoroutine callback fills this
        /// list, and on destroy it is handed to ResourcesManager.RemoveAssetGroup.
        /// </summary>
        private readonly List<string> _loadedAssets = new List<string>();

        // 参照設定
        private ChapterObjectView _view;
        private ChapterObject _clearedChapterObject;
        private ChapterObject _nextChapterObject;
        private GameObject _clearEffect;
        private List<ChapterObject> _sameTimeAnimationChapterObjects;

        // 状態
        private bool _isMergeAndUnlockNextChapter = false;

        void OnDestroy()
        {
            UnloadAssets();
        }

        void UnloadAssets()
        {
            ResourcesManager.RemoveAssetGroup(_loadedAssets);
            // The list is cleared after removal so that a later call does not pass the same names
            // again.
            _loadedAssets.Clear();
        }

        public IEnumerator PrepareCoroutine(
            ChapterObjectView view,
            ChapterObject clearedChapterObject,
            ChapterObject nextChapterObject,
            List<ChapterObject> sameTimeAnimationChapterObjects
        )
        {
            // 参照設定
            _view = view;
            _clearedChapterObject = clearedChapterObject;
            _nextChapterObject = nextChapterObject;
            _sameTimeAnimationChapterObjects = sameTimeAnimationChapterObjects;

            // 状態
            _isMergeAndUnlockNextChapter = _clearedChapterObject.LineInfo.IsBranchNode // このチャプターを通って来たチャプターツリーのBranch数が0になる場合
                                         && _nextChapterObject != null // 次のチャプターが無い場合は存在しない
                                         && !_nextChapterObject.LineInfo.IsBranchNode // 遷移チャプターの線が存在しない場合は存在しない
                                         && !_nextChapterObject.ChapterData.IsLocked; // 次のチャプターがロックされていない

            // カメラ
            view.CenterOnInstantly(clearedChapterObject);
            // The camera snaps without animation, so the clear sequence starts with the cleared
            // chapter already centered and focused.
            view.ChangeFocus(clearedChapterObject);

            // 遷移先のチャプターの錠前は細い線で繋がる前はロック状態を表示しておく。
            // ※線で繋がったタイミングでロックを外すSEを鳴らしているため、線で繋がる前にあらかじめロックを外してしまわない
            if (_isMergeAndUnlockNextChapter && _nextChapterObject != null)
            {
                _nextChapterObject.SetLockSpriteAnimationStart();
            }

            // クリアしたチャプターのクリア前UI
            clearedChapterObject.PrepareClearAnimation();

            // クリア演出でほぼ同時にアニメーションを開始するチャプター
            PrepareSameTimeAnimationChapters();

            // クリア演出用エフェクト
            yield return CreateClearEffectCoroutine(clearedChapterObject.ChapterData.IsCleared,
                (createdEffect, loadedAssets) =>
                {
                    _clearEffect = createdEffect;
                    // Names are appended rather than replaced, so assets from each
                    // PrepareCoroutine call on this component stay listed until unload.
                    _loadedAssets.AddRange(loadedAssets);
                });
        }

        static IEnumerator CreateClearEffectCoroutine(bool isCleared, Action<GameObject, List<string>> finishCallback)
        {
            // The asset is picked by the chapter's IsCleared flag: true takes the first name and
            // false takes the second.
            string effectAssetName = isCleared ? "cmn_ui_clear_1" : "cmn_ui_clear_2";
            yield return EffectMgr.LoadAndInstantiate2dEffectCoroutine(effectAssetName,
                (createdEffect, loadedAssets) =>
                {
                    // The sorting order is set before the callback hands the effect on, so the
                    // caller receives it already at CLEAR_EFFECT_SORTING_ORDER.
                    SetEffectSortingOrder(createdEffect, CLEAR_EFFECT_SORTING_ORDER);
                    finishCallback.Call(createdEffect, loadedAssets);
                });
        }

        void PrepareSameTimeAnimationChapters()
        {
            if (_sameTimeAnimationChapterObjects != null)
            {
                foreach (var sameTimeChapter in _sameTimeAnimationChapterObjects)
                {
                    // Only chapters whose line type is Cross are changed. Their lines are set to
                    // Step1 here and advanced to StepMax once the cleared chapter's focus-off
                    // animation finishes.
                    if (sameTimeChapter.LineInfo.Type == NextChapterLine.LineType.Cross)
                    {
                        sameTimeChapter.SetNextChapterLineAnimationStep(ChapterObject.LineLengthStep.Step1);
                    }
                }
            }
        }

        public IEnumerator PlayClearAnimationCoroutine()
        {
            yield return _clearedChapterObject.PlayClearAnimationCoroutine(_clearEffect);
        }

        public IEnumerator PlayClearFocusAnimationCoroutine(
            GameObject focusEffect,
            GameObject unlockEffect
        )
        {
            // 次のチャプターが無い場合はクリアしたチャプターにフォーカスしたまま
            if (_nextChapterObject == null)
            {
                _clearedChapterObject.AttachAndPlayFocusEffect(focusEffect);
                yield break;
            }

            // Counts the animations still running. Each one raises the count before it starts, its
            // completion callback lowers it, and the loop at the end waits for zero.
            int animationCount = 0;

            // フォーカス外れ演出
            animationCount++;
            StartCoroutine(_clearedChapterObject.PlayClearFocusOffAnimationCoroutine(() =>
            {
                animationCount--;

                if (_sameTimeAnimationChapterObjects != null)
                {
                    foreach (var sameTimeChapter in _sameTimeAnimationChapterObjects)
                    {
                        if (sameTimeChapter.LineInfo.Type == NextChapterLine.LineType.Cross)
                        {
                            sameTimeChapter.SetNextChapterLineAnimationStep(ChapterObject.LineLengthStep.StepMax);
                        }
                    }
                }
            }));

            // フォーカス演出
            animationCount++;
            // The first callback passes each strength it reports on to CenterOn, the second moves
            // the view's focus to the next chapter, and the third lowers the running count.
            StartCoroutine(_nextChapterObject.PlayClearFocusOnAnimationCoroutine(focusEffect, (strength) =>
                {
                    _view.CenterOn(_nextChapterObject, strength);
                },
                () =>
                {
                    _view.ChangeFocus(_nextChapterObject);
                },
                () =>
                {
                    animationCount--;
                }));

            // 解放演出
            if (_isMergeAndUnlockNextChapter)
            {
                // This runs only when PrepareCoroutine found the cleared chapter on a branch node
                // and the next chapter to be an unlocked, non-branch chapter.
                animationCount++;
                StartCoroutine(_nextChapterObject.PlayUnlockAnimationCoroutine(unlockEffect, () =>
                {
                    animationCount--;
                }));
            }

            // Yields one frame at a time until every started animation has reported done. Without
            // the unlock animation the count starts at two.
            while (animationCount > 0)
            {
                yield return null;
            }
        }

        static void SetEffectSortingOrder(GameObject effect, int sortingOrder)
        {
            foreach (var particle in effect.GetComponentsInChildren<ParticleSystemRenderer>())
            {
                particle.sortingOrder = sortingOrder;
            }
        }
    }
}
