/*
 * Runs the story chapter selection screen. When it opens it saves the selection state left by the
 * last story play, refreshes story data, and waits for sound, the scenario summary, the title
 * panel and the reward panel to load. It then sets up the background and chapter views at the same
 * time and compares the old state with the new one. From that it either prepares a clear animation
 * or picks a chapter to focus for the entrance animation. PlayAnimation reads the saved
 * _clearAnimationInfo once UIManager reports the scene is ready. Chapter taps go into a chain of
 * processing steps that is built only at the end of initialization.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
// using Wizard.Story.ChapterSelection.MapGeneration;
using Wizard.Story.ChapterSelection.SelectionProcessing.Main;

namespace Wizard.Story.ChapterSelection.FlowChart
{
    public class ChapterSelectionView : UIBase
    {
        [SerializeField] CommonPrefabContainer _commonPrefabContainer;
        [SerializeField] GameObject _titlePanelRoot;
        [SerializeField] GameObject _chapterRewardPanelRoot;

        [SerializeField] BackgroundView _backgroundView;

        [SerializeField] ChapterObjectView _chapterObjectView;

        static readonly int TOP_BAR_SORTING_ORDER = 31;

        ScenarioSummary _scenarioSummary;
        AreaSelInfo _chapterRewardPanel;
        /// <summary>
        /// Head of the processing chain. It stays null until InitCoroutine finishes, so
        /// ExecuteChapterSelectionProcessings ignores any selection made before then.
        /// </summary>
        IProcessing _firstChapterSelectionProcessing;

        SelectedStoryInfo SelectedStoryInfo => Data.SelectedStoryInfo;

        /// <summary>
        /// Recomputed from the refreshed chapter list on each open and passed into every processing
        /// Parameter.
        /// </summary>
        int _clearedChapterNum;
        string[] _unlockedSelections;
        /// <summary>
        /// Null means PlayAnimation plays the entrance animation, and non-null means the clear
        /// sequence. It is set by the PrepareAnimationCoroutine callback.
        /// </summary>
        ClearAnimationInfo _clearAnimationInfo;
        TopBar _topBar;

        public override void onFirstStart()
        {
            _topBar = CreateTopBar();
            IsShowFooterMenu = false;

            base.onFirstStart();
        }

        protected override void onOpen()
        {
            // OnFinishInit runs only after the whole coroutine completes, so the scene is not
            // reported ready until the views and animations are prepared.
            this.StartCoroutine(InitCoroutine(OnFinishInit));

            base.onOpen();
        }

        protected override void onClose()
        {
            // Releases the map cue sheet loaded in InitCoroutine. The summary is null if the
            // screen closes before InitCoroutine creates it.
            GameMgr.GetIns().GetSoundMgr().UnloadSe(AreaSelectUI.CUESHEETNAME_MAP);
            if (_scenarioSummary != null)
            {
                _scenarioSummary.Dispose();
            }

            base.onClose();
        }

        IEnumerator InitCoroutine(Action finishCallback)
        {
            // These values are read before ClearInfoForChapterSelectionScene resets
            // SelectedStoryInfo. They describe the state before the last play and are compared
            // with the refreshed data to detect a chapter clear.
            StoryChapterData beforeChapterData = SelectedStoryInfo.ChapterData;
            int? beforeClearedChapterNum = SelectedStoryInfo.ReleasedChapterNum;
            string[] beforeUnlockedSelections = SelectedStoryInfo.UnlockedSelections;
            string chosenUnlockChapterId = SelectedStoryInfo.ChosenUnlockChapterId;

            bool isFailed = SelectedStoryInfo.IsFailure;
            bool isRetired = SelectedStoryInfo.IsRetire;
            bool isGoBadEnd = SelectedStoryInfo.IsGoBadEnd;
            // A failure that is not a retirement blocks the clear animation and refocuses the
            // chapter just played.
            bool isFailureButNotRetire = isFailed && !isRetired;

            SelectedStoryInfo.ClearInfoForChapterSelectionScene();

            // After this coroutine, Data.StoryInfo.ChapterDataList holds the current release, play
            // and lock state that all the counts below use.
            yield return StoryChapterSelectionUtility.StoryInfoTaskCoroutine(SelectedStoryInfo);

            var allChapterDatas = Data.StoryInfo.ChapterDataList;
            StoryChapterData[] releasedChapterDatas = allChapterDatas.Where(x => x.IsReleased).ToArray();
            _clearedChapterNum = releasedChapterDatas.Count(x => x.IsPlayedChapter);
            // Unlocked selections are the ids of released, unlocked chapters that have a
            // SelectionTextId. A newly appearing id here marks a new branch choice.
            _unlockedSelections = releasedChapterDatas
                .Where(x => !string.IsNullOrEmpty(x.SelectionTextId) && x.IsReleased && !x.IsLocked)
                .Select(x => x.ChapterId)
                .ToArray();

            yield return StoryChapterSelectionUtility.LoadAiMasterCoroutine(releasedChapterDatas);
            StoryChapterSelectionUtility.RegisterMaintenanceChapters(releasedChapterDatas);

            // Set by the load callback and polled in the wait loop below.
            bool isLoadedSe = false;
            GameMgr.GetIns().GetSoundMgr().LoadSe(AreaSelectUI.CUESHEETNAME_MAP, () => { isLoadedSe = true; });

            _scenarioSummary = new ScenarioSummary(SelectedStoryInfo.SectionId, SelectedStoryInfo.SectionClassId);
            TitlePanelBase titlePanel = CreateTitlePanel();
            _chapterRewardPanel = CreateChapterRewardPanel();
            _chapterRewardPanel.LoadClearPresent(releasedChapterDatas);

            // Waits one frame at a time until all four loads report completion.
            while (!isLoadedSe
                || !_scenarioSummary.IsValid
                || !titlePanel.IsFinishInit
                || !_chapterRewardPanel.GetLoadEnd())
            {
                yield return null;
            }

            // Each increment comes before its StartCoroutine. Unity runs a coroutine up to its
            // first yield straight away, so a completion callback can fire before StartCoroutine
            // returns. Incrementing first keeps the counter from reaching zero while the other
            // view is still pending.
            int uninitializedCount = 0;
            uninitializedCount++;
            this.StartCoroutine(_backgroundView.InitCoroutine(SelectedStoryInfo.SectionData.BackGroundId, allChapterDatas, () => { uninitializedCount--; }));
            uninitializedCount++;
            // Chapter titles are looked up lazily through the scenario summary, which the wait
            // loop above guaranteed is valid.
            this.StartCoroutine(_chapterObjectView.InitCoroutine(
                releasedChapterDatas.OrderByDescending(x => x.ChapterRowNum).ToArray(),             // Draw chapter higher in descending order
                allChapterDatas.ToArray(),
                chapterId => _scenarioSummary.GetData(chapterId).Title,
                OnChangeFocusedChapter,
                OnSelectChapter,
                titlePanel,
                beforeUnlockedSelections,
                _unlockedSelections,
                _topBar,
                () => { uninitializedCount--; }));

            while (uninitializedCount > 0)
            {
                yield return null;
            }

            // Only computes and prepares the animation here; PlayAnimation plays it later.
            yield return PrepareAnimationCoroutine(
                beforeChapterData,
                beforeClearedChapterNum,
                beforeUnlockedSelections,
                _clearedChapterNum,
                _unlockedSelections,
                releasedChapterDatas,
                _chapterObjectView,
                chosenUnlockChapterId,
                isFailureButNotRetire,
                isGoBadEnd,
                clearAnimationInfo => { _clearAnimationInfo = clearAnimationInfo; });

            UIManager.GetInstance().AttachAtlas(gameObject, true);

            // Built last, so chapter selection becomes active only once the views and the
            // animation state are ready.
            _firstChapterSelectionProcessing = CreateChapterSelectionProcessings();
            StoryNextSceneSelector.ResetHistoryOfUsingPreBuildDeck();
            Data.StoryInfo.IsStoryBattleDone = false;

            finishCallback.Call();
        }

        void OnFinishInit()
        {
            // PlayAnimation is passed as the callback that runs once the scene is ready to show.
            UIManager.GetInstance().OnReadyViewScene(true, null, PlayAnimation);
        }

        TopBar CreateTopBar()
        {
            return StoryChapterSelectionUtility.CreateTopBar(gameObject, SelectedStoryInfo, null, TOP_BAR_SORTING_ORDER);
        }

        TitlePanelBase CreateTitlePanel()
        {
            return StoryChapterSelectionUtility.CreateTitlePanel(_titlePanelRoot, _commonPrefabContainer.CharaInfoPanelPrefab, _commonPrefabContainer.SectionInfoPanelPrefab, SelectedStoryInfo);
        }

        AreaSelInfo CreateChapterRewardPanel()
        {
            return StoryChapterSelectionUtility.CreateChapterRewardPanel(_chapterRewardPanelRoot, _commonPrefabContainer.ChapterRewardPanelPrefab);
        }

        /// <summary>
        /// Links the steps in array order, so each step's NextProcessing is the one after it and
        /// StoryStarter has none set. Returns the first step, UnlockConditionDialogDisplay. Whether
        /// a step moves on to the next is decided by that step.
        /// </summary>
        static IProcessing CreateChapterSelectionProcessings()
        {
            IProcessing[] processings = new IProcessing[]
            {
                new UnlockConditionDialogDisplay(),
                new SubChapterSelectionDialogDisplay(),
                new SummaryDialogDisplay(),
                new DeckSelectionDialogDisplay(),
                new ChapterCharaDecider(),
                new DownloadInfoGetter(),
                new DownloadConfirmDialogDisplay(),
                new DeckSelectionConfirmDialogDisplay(),
                new StoryStarter()
            };

            for (int i = 0; i < processings.Length - 1; i++)
            {
                processings[i].NextProcessing = processings[i + 1];
            }

            return processings.FirstOrDefault();
        }

        void ExecuteChapterSelectionProcessings(StoryChapterData chapterData)
        {
            if (_firstChapterSelectionProcessing != null)
            {
                Parameter parameter = CreateChapterSelectionProcessingParameter(chapterData);
                _firstChapterSelectionProcessing.Execute(parameter);
            }
        }

        /// <summary>
        /// Each call bundles the current counts and unlocked selections with the chosen chapter, so
        /// every step in the chain sees the same snapshot.
        /// </summary>
        Parameter CreateChapterSelectionProcessingParameter(StoryChapterData chapterData)
        {
            return new Parameter(
                this,
                _commonPrefabContainer,
                _scenarioSummary,
                SelectedStoryInfo,
                chapterData,
                _clearedChapterNum,
                _unlockedSelections);
        }

        /// <summary>
        /// Keeps the reward panel and the background in sync with whichever chapter is focused.
        /// </summary>
        void OnChangeFocusedChapter(StoryChapterData chapterData)
        {
            _chapterRewardPanel.SetClearPresent(chapterData);
            _backgroundView.ChangeBackground(chapterData.StoryId, true);
        }

        void OnSelectChapter(StoryChapterData chapterData)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            ExecuteChapterSelectionProcessings(chapterData);
        }

        /// <summary>
        /// A non-null clear info prepares the clear animation. Otherwise a focus chapter is chosen
        /// and the entrance animation is prepared. The callback receives the info either way,
        /// including null.
        /// </summary>
        static IEnumerator PrepareAnimationCoroutine(
            StoryChapterData beforeChapterData,
            int? beforeClearedChapterNum,
            string[] beforeUnlockedSelections,
            int clearedChapterNum,
            string[] unlockedSelections,
            IReadOnlyList<StoryChapterData> releasedChapterDatas,
            ChapterObjectView chapterObjectView,
            string chosenUnlockChapterId,
            bool isFailureButNotRetire,
            bool isGoBadEnd,
            Action<ClearAnimationInfo> finishCallback)
        {
            ClearAnimationInfo clearAnimationInfo = GetClearAnimationInfo(
                beforeChapterData,
                beforeClearedChapterNum,
                beforeUnlockedSelections,
                clearedChapterNum,
                unlockedSelections,
                isFailureButNotRetire,
                releasedChapterDatas);

            // If it returns null, PrepareEntranceAnimation is called instead of PrepareClearAnimationCoroutine.
            if (clearAnimationInfo != null)
            {
                yield return chapterObjectView.PrepareClearAnimationCoroutine(clearAnimationInfo);
            }
            else
            {
                string initFocusChapterId = GetInitFocusChapterId(
                    beforeChapterData,
                    releasedChapterDatas,
                    beforeUnlockedSelections,
                    unlockedSelections,
                    chosenUnlockChapterId,
                    isFailureButNotRetire,
                    isGoBadEnd);

                chapterObjectView.PrepareEntranceAnimation(initFocusChapterId);
            }

            finishCallback.Call(clearAnimationInfo);
        }

        static ClearAnimationInfo GetClearAnimationInfo(
            StoryChapterData beforeChapterData,
            int? beforeClearedChapterNum,
            string[] beforeUnlockedSelections,
            int clearedChapterNum,
            string[] unlockedSelections,
            bool isFailureButNotRetire,
            IReadOnlyList<StoryChapterData> releasedChapterDatas)
        {
            // There is no clear when nothing was played before, when the previous chapter is a
            // maintenance chapter, or when both the cleared count and the unlocked selection count
            // are unchanged. For example, 3 cleared with 2 selections before and 3 with 2 now
            // means no clear. A null before count never equals the int, so that clause is false.
            bool isNotChapterClear = beforeChapterData == null
                || beforeChapterData.IsMaintenanceChapter
                || (beforeClearedChapterNum == clearedChapterNum
                && beforeUnlockedSelections != null
                && unlockedSelections != null
                && beforeUnlockedSelections.Count() == unlockedSelections.Count());

            if (isNotChapterClear || isFailureButNotRetire)
            {
                return null;
            }

            string clearedChapterId = beforeChapterData.ChapterId;
            string nextChapterId = beforeChapterData.NextChapterId;

            string[] sameTimeAnimationChapterIds = null;
            // A newly unlocked branch chapter replaces the linear NextChapterId as the target of
            // the animation.
            string newSelectedInBranchChapterId = GetNewSelectedInBranchChapterId(beforeUnlockedSelections, unlockedSelections);

            if (!string.IsNullOrEmpty(newSelectedInBranchChapterId))
            {
                nextChapterId = newSelectedInBranchChapterId;
            }

            // If the target chapter is not among the released chapters, no clear animation is
            // played.
            StoryChapterData nextChapterData = releasedChapterDatas.SingleOrDefault(x => x.ChapterId == nextChapterId);
            if (nextChapterData == null)
            {
                return null;
            }

            const int TARGET_ROWS_NUM = 2;
            if (sameTimeAnimationChapterIds == null)
            {
                StoryChapterData clearedChapterData = releasedChapterDatas.SingleOrDefault(x => x.ChapterId == clearedChapterId);
                // These are the distinct branch display positions among released chapters, sorted.
                // Count / TARGET_ROWS_NUM selects the middle one. For example, three positions
                // give index 1, the second of the three.
                List<string> branchSelectionDisplayPosition = releasedChapterDatas
                    .Where(x => !string.IsNullOrEmpty(x.SelectionDisplayPosition))
                    .Select(x => x.SelectionDisplayPosition)
                    .Distinct()
                    .ToList();
                branchSelectionDisplayPosition.Sort();

                // Applies only when a branch chapter was cleared and the next chapter is not a
                // branch chapter.
                if (!nextChapterData.IsBranchChapter && clearedChapterData.IsBranchChapter)
                {
                    string targetSelectionDisplayPosition = branchSelectionDisplayPosition[branchSelectionDisplayPosition.Count / TARGET_ROWS_NUM];
                    // When the next chapter is unlocked, the number of branch positions is odd,
                    // and the cleared chapter was not in the middle position, the loop walks
                    // upward from the next chapter's row. For example, with the next chapter on
                    // row 5 it checks row 4, then row 3, and so on, until it finds the released
                    // chapter in the middle position. That chapter then animates together with the
                    // clear.
                    if (!nextChapterData.IsLocked && branchSelectionDisplayPosition.Count % 2 == 1 && clearedChapterData.SelectionDisplayPosition != targetSelectionDisplayPosition )
                    {
                        StoryChapterData preNextStoryChapter = null;
                        int rowBeforeNextChapter = nextChapterData.ChapterRowNum;
                        while (preNextStoryChapter == null)
                        {
                            rowBeforeNextChapter--;
                            preNextStoryChapter = releasedChapterDatas
                                .Where(x => x.ChapterRowNum == rowBeforeNextChapter && x.SelectionDisplayPosition == targetSelectionDisplayPosition)
                                .SingleOrDefault();
                        }

                        sameTimeAnimationChapterIds = new string[] { preNextStoryChapter.ChapterId };
                    }
                }
            }

            // The story id of the next chapter drives the background change in
            // PlayClearAnimationCoroutine.
            int nextStoryId = releasedChapterDatas.First(x => x.ChapterId == nextChapterData.ChapterId).StoryId;

            return new ClearAnimationInfo(clearedChapterId, nextChapterId, nextStoryId, sameTimeAnimationChapterIds);
        }

        /// <summary>
        /// Chooses the focus chapter in priority order. First comes the previous chapter after a
        /// failure or a bad end. Next is the previous chapter's released next chapter, or the
        /// chosen unlock. Then comes a newly selected branch when the previous chapter splits.
        /// After that, the first playable chapter among those with letters in the id. The last
        /// fallback is a chapter on the highest row.
        /// </summary>
        static string GetInitFocusChapterId(
            StoryChapterData beforeChapterData,
            IReadOnlyList<StoryChapterData> releasedChapterDatas,
            string[] beforeUnlockedSelections,
            string[] unlockedSelections,
            string chosenUnlockChapterId,
            bool isFailureButNotRetire,
            bool isGoBadEnd)
        {
            if (beforeChapterData != null)
            {
                if (isFailureButNotRetire || isGoBadEnd)
                {
                    return beforeChapterData.ChapterId;
                }

                StoryChapterData nextChapterData = releasedChapterDatas.SingleOrDefault(x => x.ChapterId == beforeChapterData.NextChapterId);
                if (nextChapterData == null && !string.IsNullOrEmpty(chosenUnlockChapterId))
                {
                    nextChapterData = releasedChapterDatas.SingleOrDefault(x => x.ChapterId == chosenUnlockChapterId);
                }

                if (nextChapterData != null)
                {
                    return nextChapterData.ChapterId;
                }

                if (beforeChapterData.NextChapterSplitted.Count() > 1)
                {
                    string newSelectedInBranchChapterId = GetNewSelectedInBranchChapterId(beforeUnlockedSelections, unlockedSelections);
                    if (!string.IsNullOrEmpty(newSelectedInBranchChapterId))
                    {
                        return newSelectedInBranchChapterId;
                    }
                }
            }

            // Keeps the chapters whose ChapterId gives a non-empty UIUtil.ExtractStringAlphabet
            // result. They are then ordered by that result and, within it, by row.
            var releasedNotBasicChapterDatas = releasedChapterDatas
                .Where(x => !string.IsNullOrEmpty(UIUtil.ExtractStringAlphabet(x.ChapterId)))
                .ToList();
            if (releasedNotBasicChapterDatas.Count > 0)
            {
                releasedNotBasicChapterDatas = releasedNotBasicChapterDatas
                    .OrderBy(x => UIUtil.ExtractStringAlphabet(x.ChapterId))
                    .ThenBy(x => x.ChapterRowNum)
                    .ToList();
                // Picks the first chapter that is still unplayed or locked.
                var firstPlayableChapter = releasedNotBasicChapterDatas.FirstOrDefault(x => x.IsReleased && (!x.IsPlayedChapter || x.IsLocked));

                if (firstPlayableChapter != null)
                {
                    return firstPlayableChapter.ChapterId;
                }
            }

            // Final fallback: the highest row, and among that row's chapters the one FindMax picks
            // by ChapterId.
            int maxRow = releasedChapterDatas.FindMax(x => x.ChapterRowNum).ChapterRowNum;

            return releasedChapterDatas
                .Where(x => x.ChapterRowNum == maxRow)
                .FindMax(x => x.ChapterId)
                .ChapterId;
        }

        /// <summary>
        /// Returns the first id that appears in unlockedSelections but not in
        /// beforeUnlockedSelections. For example, before ["a"] and now ["a","b"] gives "b". Returns
        /// null when either array is null or nothing is new.
        /// </summary>
        static string GetNewSelectedInBranchChapterId(string[] beforeUnlockedSelections, string[] unlockedSelections)
        {
            if (beforeUnlockedSelections == null || unlockedSelections == null)
            {
                return null;
            }

            return unlockedSelections.Except(beforeUnlockedSelections).FirstOrDefault();
        }

        void PlayAnimation()
        {
            if (_clearAnimationInfo != null)
            {
                this.StartCoroutine(PlayClearAnimationCoroutine());
            }
            else
            {
                this.StartCoroutine(_chapterObjectView.PlayEntranceAnimationCoroutine());
            }
        }

        /// <summary>
        /// Colliders stay disabled for the whole sequence so chapters cannot be tapped
        /// mid-animation. The steps are a short pause, the clear animation, the background change
        /// to the next story, the focus move, then another pause.
        /// </summary>
        IEnumerator PlayClearAnimationCoroutine()
        {
            _chapterObjectView.SetAllCollidersEnable(false);

            const float WAIT_TIME = 0.2f;
            yield return new WaitForSeconds(WAIT_TIME);

            yield return _chapterObjectView.PlayClearAnimationCoroutine();

            yield return _backgroundView.PlayFirstClearBgChangeAnimationCoroutine(_clearAnimationInfo.NextStoryId);

            yield return _chapterObjectView.PlayClearFocusAnimationCoroutine();

            yield return new WaitForSeconds(WAIT_TIME);

            _chapterObjectView.SetAllCollidersEnable(true);
        }
    }

    /// <summary>
    /// An immutable record passed from GetClearAnimationInfo to the chapter view and read for the
    /// background change. SameTimeAnimationChapterIds is null unless a chapter must animate
    /// together with the clear.
    /// </summary>
    public class ClearAnimationInfo
    {
        public string ClearedChapterId { get; }

        public string NextChapterId { get; }

        public int NextStoryId { get; }

        public string[] SameTimeAnimationChapterIds { get; }

        public ClearAnimationInfo(string clearedChapterId, string nextChapterId, int nextStoryId, string[] sameTimeAnimationChapterIds)
        {
            ClearedChapterId = clearedChapterId;
            NextChapterId = nextChapterId;
            NextStoryId = nextStoryId;
            SameTimeAnimationChapterIds = sameTimeAnimationChapterIds;
        }
    }
}
