/*
 * Builds per-story background data for the chapter-selection flow chart, preloads the textures and
 * effects it needs through four managers, and then switches the displayed texture, base effect and
 * extra effect when a story is selected. InitCoroutine must finish before ChangeBackground or
 * PlayFirstClearBgChangeAnimationCoroutine is called, because both look stories up in the
 * dictionary it builds. Stories listed in a change entry use that entry's background id, and all
 * other stories use the default id. ChangeBackground remembers the last data it applied so that it
 * can decide whether to play a transition effect and sound. The first-clear animation classes
 * drive the view through its exposed managers and then call ChangeBackground with the transition
 * disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.Story.ChapterSelection.FlowChart
{
    /// <summary>
    /// フローチャート背景の表示
    /// </summary>
    public class BackgroundView : MonoBehaviour
    {
        /// <summary>
        /// Keyed by story id; CreateBgDataDict attaches the matching instance to that story's data,
        /// and being static, the same instances are shared by every view.
        /// </summary>
        private static readonly IReadOnlyDictionary<int, IBackgroundChangeAnimation> _firstClearBgChangeAnimationDict = new Dictionary<int, IBackgroundChangeAnimation>
        {
            { 604, new BackgroundChangeAnimation_604() },
            { 614, new BackgroundChangeAnimation_614() }
        };

        /// <summary>
        /// 双界の風景
        /// </summary>
        private static readonly IReadOnlyList<BackgroundChangeData> _bgChangeDatas = new[]
        {
            new BackgroundChangeData(new[] { 604, 605, 606, 607, 608, 609, 610, 611, 612, 613 }, 18, "scn_map_change_6", Se.TYPE.SE_MAP_BACKGROUND_CHANGE_604),
        };

        [SerializeField] private BackgroundTextureManager _backgroundTextureManager;
        [SerializeField] private BackgroundEffectManager _backgroundEffectManager;
        /// <summary>
        /// A separate manager for the chapter's own effect path, so it can show alongside the base
        /// effect of the same background.
        /// </summary>
        [SerializeField] private BackgroundEffectManager _additionalEffectManager;
        /// <summary>
        /// Holds the transition effects gathered from both change entries and first-clear
        /// animations, and is exposed so the animation classes can trigger them.
        /// </summary>
        [SerializeField] private BackgroundEffectManager _changeEffectManager;
        [SerializeField] private BackgroundMotionManager _backgroundMotionManager;

        /// <summary>
        /// Filled by InitCoroutine; looking up a story id that was not in allChapterDatas throws
        /// KeyNotFoundException.
        /// </summary>
        private IReadOnlyDictionary<int, BackgroundData> _bgDataDict;
        /// <summary>
        /// Null until the first ChangeBackground, so that call never plays a transition.
        /// </summary>
        private BackgroundData _currentBgData;
        public BackgroundEffectManager ChangeEffectManager => _changeEffectManager;
        public BackgroundMotionManager BackgroundMotionManager => _backgroundMotionManager;

        /// <summary>
        /// View生成
        /// </summary>
        public IEnumerator InitCoroutine(
            int defaultBackgroundId,
            IReadOnlyList<StoryChapterData> allChapterDatas,
            Action finishCallback)
        {
            // IDと画像の組み合わせが一意とは限らないが、いくつかの組み合わせパターンに限られる前提で事前に複数生成しておく
            _bgDataDict = CreateBgDataDict(defaultBackgroundId, allChapterDatas);

            var backgroundDatas = _bgDataDict.Values;

            // 各背景を事前生成
            var uninitializedCount = 0;
            // Each increment comes before its StartCoroutine because Unity runs the loader at once
            // up to its first yield, so a loader that finishes without yielding decrements a count
            // that already includes it.
            ++uninitializedCount;
            var ids = CollectBackgroundTextureIds(backgroundDatas);
            StartCoroutine(_backgroundTextureManager.LoadTexturesCoroutine(ids, () => --uninitializedCount));
            ++uninitializedCount;
            var effectIds = CollectBackgroundEffectIds(backgroundDatas);
            StartCoroutine(_backgroundEffectManager.CreateEffectsCoroutine(effectIds, () => --uninitializedCount));
            ++uninitializedCount;
            var additionalEffectIds = CollectAdditionalEffectIds(backgroundDatas);
            StartCoroutine(_additionalEffectManager.CreateEffectsCoroutine(additionalEffectIds, () => --uninitializedCount));
            ++uninitializedCount;
            var changeEffectIds = CollectChangeEffectIds(backgroundDatas);
            StartCoroutine(_changeEffectManager.CreateEffectsCoroutine(changeEffectIds, () => --uninitializedCount));

            // Polls once per frame until all four loaders have reported back.
            while (uninitializedCount > 0)
            {
                yield return null;
            }

            finishCallback.Call();
        }

        private static string[] CollectBackgroundTextureIds(IEnumerable<BackgroundData> bgDatas)
        {
            // Deduplicated because many stories share one background; for example, the ten listed
            // stories that map to id 18 give a single texture id.
            return bgDatas.Select(x => x.BackgroundTextureId).Distinct().ToArray();
        }

        private static string[] CollectBackgroundEffectIds(IEnumerable<BackgroundData> bgDatas)
        {
            return bgDatas.Select(x => x.BackgroundEffectId).Distinct().ToArray();
        }

        private static string[] CollectAdditionalEffectIds(IEnumerable<BackgroundData> bgDatas)
        {
            // Null marks a chapter with no effect path, as set in CreateBgDataDict, and is
            // dropped.
            return bgDatas.Select(x => x.AdditionalEffectId).Distinct().Where(x => x != null).ToArray();
        }

        private static string[] CollectChangeEffectIds(IEnumerable<BackgroundData> bgDatas)
        {
            // Stories in one change entry share the same static instance, so Distinct leaves one
            // per entry.
            var changeDataArray = bgDatas.Select(x => x.ChangeData).Distinct().Where(x => x != null);
            var changeAnimationArray = bgDatas.Select(x => x.FirstClearChangeAnimation).Distinct().Where(x => x != null);
            // Ids from both sources are merged, deduplicated again and stripped of nulls.
            return changeDataArray.Select(x => x.ChangeEffectId).Concat(changeAnimationArray.Select(x => x.ChangeEffectId)).Distinct().Where(x => x != null).ToArray();
        }

        /// <summary>
        /// 背景切り替え
        /// </summary>
        public void ChangeBackground(int storyId, bool needsPlayChangeEffect)
        {
            var bgData = _bgDataDict[storyId];
            _backgroundTextureManager.SetTexture(bgData.BackgroundTextureId);
            _backgroundEffectManager.ChangeEffect(bgData.BackgroundEffectId);
            _additionalEffectManager.ChangeEffect(bgData.AdditionalEffectId);

            // 同じ時間帯での変更だった場合は切り替え演出を再生しない
            if (needsPlayChangeEffect && _currentBgData != null && _currentBgData.BackgroundTextureId != bgData.BackgroundTextureId)
            {
                // The outgoing background's entry wins. Moving from 605 to an unlisted story uses
                // 605's entry, while moving from an unlisted story to 604 finds none on the
                // current data and falls back to the target's.
                var changeData = _currentBgData.ChangeData != null ? _currentBgData.ChangeData : bgData.ChangeData;
                _changeEffectManager.ChangeEffect(changeData.ChangeEffectId);
                GameMgr.GetIns().GetSoundMgr().PlaySe(changeData.ChangeSe);
            }

            // Updated even when no transition plays, so the next comparison is made against what
            // is on screen.
            _currentBgData = bgData;
        }

        /// <summary>
        /// 最初に該当のストーリーをクリアして背景を切り替える場合のアニメーション再生
        /// </summary>
        public IEnumerator PlayFirstClearBgChangeAnimationCoroutine(int storyId)
        {
            var bgData = _bgDataDict[storyId];
            // Stories without a first-clear animation finish immediately.
            if (bgData.FirstClearChangeAnimation == null)
            {
                yield break;
            }
            // Unity runs the nested coroutine to completion before this one resumes.
            yield return bgData.FirstClearChangeAnimation.PlayAnimationCoroutine(this, storyId);
        }

        private static Dictionary<int, BackgroundData> CreateBgDataDict(int defaultBackgroundId, IReadOnlyList<StoryChapterData> allChapterDatas)
        {
            var dict = new Dictionary<int, BackgroundData>();
            foreach (var chapterData in allChapterDatas)
            {
                var storyId = chapterData.StoryId;
                // If several entries list the same story, the first one wins.
                var changeData = _bgChangeDatas.FirstOrDefault(x => x.StoryIds.Contains(storyId));
                var bgId = changeData != null ? changeData.BackgroundId : defaultBackgroundId;
                var bgTextureId = GetBgTextureId(bgId);
                var bgEffectId = GetBgEffectId(bgId);
                // Null and empty paths both become null, so the collectors and managers see a
                // single value meaning "none".
                var additionalEffectId = string.IsNullOrEmpty(chapterData.ChapterEffectPath) ? null : chapterData.ChapterEffectPath;
                // Leaves the animation null when the story has no entry.
                _firstClearBgChangeAnimationDict.TryGetValue(storyId, out var firstClearChangeAnimation);
                var bgData = new BackgroundData(bgTextureId, bgEffectId, additionalEffectId, changeData, firstClearChangeAnimation);
                // Add throws if allChapterDatas contains the same story id twice.
                dict.Add(storyId, bgData);
            }
            return dict;
        }

        private static string GetBgTextureId(int backgroundId)
        {
            // For example, background id 18 gives "bg_story_chapterselect_18".
            return $"bg_story_chapterselect_{backgroundId}";
        }

        private static string GetBgEffectId(int backgroundId)
        {
            return $"scn_bg_story_chapterselect_{backgroundId}";
        }
    }

    /// <summary>
    /// Plays its timed sequence: wait 0.5 s, sound and motion, wait 0.3 s, change effect, wait 0.4
    /// s, stop the motion and switch the background, then wait 0.2 s, for 1.4 s in total.
    /// </summary>
    public class BackgroundChangeAnimation_604 : IBackgroundChangeAnimation
    {
        /// <summary>
        /// Preloaded during InitCoroutine through CollectChangeEffectIds, so the effect exists when
        /// it is triggered here.
        /// </summary>
        public string ChangeEffectId => "scn_map_change_5";

        public IEnumerator PlayAnimationCoroutine(BackgroundView backgroundView, int storyId)
        {
            // 切り替え前の背景は表示されている前提とする
            yield return new WaitForSeconds(0.5f);

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SE_MAP_BACKGROUND_CHANGE_FIRST_CLEAR_604);

            // 鼓動演出
            backgroundView.BackgroundMotionManager.PlayMotion("FirstClear_604");

            // 鼓動演出の後、切り替え演出が開始される
            yield return new WaitForSeconds(0.3f);

            backgroundView.ChangeEffectManager.ChangeEffect(ChangeEffectId);

            // 切り替え用演出の後、背景が切り替わる
            yield return new WaitForSeconds(0.4f);
            backgroundView.BackgroundMotionManager.StopMotion();
            // Passing false keeps ChangeBackground from stacking its own transition effect and
            // sound on top of this one.
            backgroundView.ChangeBackground(storyId, false);

            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Follows the same sequence as the 604 animation without the motion and its 0.3 s wait, for
    /// 1.1 s in total.
    /// </summary>
    public class BackgroundChangeAnimation_614 : IBackgroundChangeAnimation
    {
        public string ChangeEffectId => "scn_map_change_7";

        public IEnumerator PlayAnimationCoroutine(BackgroundView backgroundView, int storyId)
        {
            // 切り替え前の背景は表示されている前提とする
            yield return new WaitForSeconds(0.5f);

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SE_MAP_BACKGROUND_CHANGE_FIRST_CLEAR_614);

            backgroundView.ChangeEffectManager.ChangeEffect(ChangeEffectId);

            // 切り替え用演出の後、背景が切り替わる
            yield return new WaitForSeconds(0.4f);
            // Passing false suppresses the regular transition here as well.
            backgroundView.ChangeBackground(storyId, false);

            yield return new WaitForSeconds(0.2f);
        }
    }
}
