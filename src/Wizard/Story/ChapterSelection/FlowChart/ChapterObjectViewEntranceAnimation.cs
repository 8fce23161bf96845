/*
 * Plays the flow chart's entrance sequence. Prepare snaps the camera to the focus chapter and puts
 * every chapter into its pre-entrance state. PlayCoroutine, run afterwards, turns off the view's
 * colliders and starts each chapter's first-half animation group by group, waiting for all of them
 * to finish. It then starts every second half, plays the focus animation on the focus chapter, and
 * finally turns the colliders back on. GetExecutionOrder builds the groups from chapter rows: rows
 * near the focus chapter stay as separate steps, and rows outside that window are merged into one
 * step on each side.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Story.ChapterSelection.FlowChart
{
    public class ChapterObjectViewEntranceAnimation : MonoBehaviour
    {
        // どのChapterの演出が終わっているかを遅れて確認するchapter id数
        // 0は影響なし
        // 3なら自分より3Chapter後に開始したアニメーションが完了したらアニメーションが終了したと判断する
        private static readonly int DELAY_CHAPTER_NUM = 5;

        private ChapterObjectView _view;
        private IReadOnlyList<ChapterObject> _allChapterObjects;
        private ChapterObject _focusChapterObject;

        public void Prepare(
            ChapterObjectView view,
            IReadOnlyList<ChapterObject> allChapterObjects,
            ChapterObject focusChapterObject
        )
        {
            _view = view;
            _allChapterObjects = allChapterObjects;
            _focusChapterObject = focusChapterObject;

            view.CenterOnInstantly(focusChapterObject);
            view.ChangeFocus(focusChapterObject);
            foreach (var chapterObject in allChapterObjects)
            {
                chapterObject.PrepareEntranceAnimation();
            }
        }

        public IEnumerator PlayCoroutine(GameObject focusEffect)
        {
            _view.SetAllCollidersEnable(false);

            yield return new WaitForSeconds(0.2f);

            // 前半演出
            int waitCount = 0;
            // Each group starts all at once, with 0.06 s between groups, so a merged outer group
            // appears in a single step.
            var executionOrder = GetExecutionOrder(_allChapterObjects, _focusChapterObject.ChapterData.ChapterId);
            foreach (var chapterObjectList in executionOrder)
            {
                foreach (var chapterObject in chapterObjectList)
                {
                    waitCount++;
                    StartCoroutine(chapterObject.PlayEntranceFirstHalfAnimationCoroutine(() =>
                    {
                        waitCount--;
                    }));
                }

                yield return new WaitForSeconds(0.06f);
            }

            // The counter is raised for each chapter and lowered by its completion callback, so
            // this waits for every first half, not just the last group.
            while (waitCount > 0)
            {
                yield return null;
            }

            // 後半演出
            foreach (var chapterObject in _allChapterObjects)
            {
                // Second halves are started with no callback and are not awaited. Only the fixed
                // 0.07 s delay separates them from the focus animation.
                StartCoroutine(chapterObject.PlayEntranceSecondHalfAnimationCoroutine(null));
            }

            yield return new WaitForSeconds(0.07f);

            // 最後にフォーカス演出
            bool isFinished = false;
            // The completion callback sets isFinished, and the loop below yields one frame at a
            // time until then.
            _focusChapterObject.PlayFocusOnAnimation(focusEffect, 0.2f, () =>
            {
                isFinished = true;
            });
            while (!isFinished)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.2f);

            // Colliders stay off for the whole sequence and come back only after the final 0.2 s
            // wait.
            _view.SetAllCollidersEnable(true);
        }

        static List<List<ChapterObject>> GetExecutionOrder(
            IReadOnlyList<ChapterObject> allChapterObjects,
            string focusChapterId
        )
        {
            // Sorting by row number first lets the loop below start a new group whenever the
            // number changes, so each group holds exactly one row.
            var allChapterObjectsOrderedByChapterRowNum = allChapterObjects
                .OrderBy(x => x.ChapterData.ChapterRowNum)
                .ToList();

            int chapterRowNumBase = 0;
            var chapterObjectRows = new List<List<ChapterObject>>();
            foreach (var ownChapterObject in allChapterObjectsOrderedByChapterRowNum)
            {
                if (ownChapterObject.ChapterData.ChapterRowNum != chapterRowNumBase)
                {
                    chapterObjectRows.Add(new List<ChapterObject>());
                    chapterRowNumBase = ownChapterObject.ChapterData.ChapterRowNum;
                }

                chapterObjectRows[chapterObjectRows.Count - 1].Add(ownChapterObject);
            }

            // フォーカス位置Chapter行からDELAY_CHAPTER_NUMの範囲内のチャプターが演出の完了基準
            var delayRange = DELAY_CHAPTER_NUM / 2;
            var minDelayIndex = 0;
            var maxDelayIndex = chapterObjectRows.Count - 1;
            // The focus row is matched by any chapter in its row.
            var focusChapterIndex = chapterObjectRows.FindIndex(x => x.Any(c => c.ChapterData.ChapterId == focusChapterId));
            // Example: 10 rows with the focus in row index 6. Here delayRange = 5 / 2 = 2 by
            // integer division, so lower = max(4, 0) = 4 and upper = min(8, 9) = 8. Rows 0–3
            // become one merged group, rows 4–8 get one group each, and row 9 forms a merged group
            // of its own, seven groups in all.
            var lowerDelayChapterIndex = Mathf.Max(focusChapterIndex - delayRange, minDelayIndex);
            var upperDelayChapterIndex = Mathf.Min(focusChapterIndex + delayRange, maxDelayIndex);

            var completionStandardChapterObjectsList = new List<List<ChapterObject>>();
            // A leading merged group exists only when the window does not reach row 0. With the
            // focus in row 1, lower is 0 and no such group is added.
            if (minDelayIndex < lowerDelayChapterIndex)
            {
                var lowerRows = chapterObjectRows.Take(lowerDelayChapterIndex).ToList();
                var merged = new List<ChapterObject>();
                foreach (var row in lowerRows)
                {
                    merged.AddRange(row);
                }

                completionStandardChapterObjectsList.Add(merged);
            }

            for (var i = lowerDelayChapterIndex; i <= upperDelayChapterIndex; i++)
            {
                var onRowChapterData = new List<ChapterObject>();
                foreach (var chapterObject in chapterObjectRows[i])
                {
                    onRowChapterData.Add(chapterObject);
                }

                completionStandardChapterObjectsList.Add(onRowChapterData);
            }

            // Likewise, a trailing merged group appears only when rows remain past the window's
            // upper end.
            if (upperDelayChapterIndex < maxDelayIndex)
            {
                var upperRows = chapterObjectRows.Skip(upperDelayChapterIndex + 1).ToList();
                var merged = new List<ChapterObject>();
                foreach (var row in upperRows)
                {
                    merged.AddRange(row);
                }

                completionStandardChapterObjectsList.Add(merged);
            }

            return completionStandardChapterObjectsList;
        }
    }
}
