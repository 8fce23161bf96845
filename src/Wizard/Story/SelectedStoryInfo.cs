/*
 * Carries the player's current story choice between screens: the section, the leader characters,
 * the chapter and optional sub-chapter, the scenario part and options, and the battle outcome
 * flags. Callers fill it step by step through the Set methods, which take either an id looked up
 * in master data or an object that is already loaded. The three Clear methods form a chain, with
 * section clearing leader and leader clearing chapter. Leaving a screen therefore drops everything
 * chosen below it while keeping the entrance type. Most derived getters read straight through
 * SectionData or ChapterData with no null check, so they need those to be set first.
 */
using static Wizard.Data;
using UnityEngine;

namespace Wizard.Story
{
    /// <summary>
    /// 物語選択情報を管理するクラス。
    /// （ストーリー選移での受け渡しに使う情報は、このクラスに保持させる。）
    /// </summary>
    public class SelectedStoryInfo
    {
        /// <summary>
        /// Set once in the constructor and never cleared, so it survives every Clear method.
        /// </summary>
        public StoryEntranceType StoryEntranceType { get; }

        public StorySectionData SectionData { get; private set; }
        public ClassCharacterMasterData SectionCharaData { get; private set; }
        public ClassCharacterMasterData ChapterCharaData { get; private set; }
        public StoryChapterData ChapterData { get; private set; }
        public int? SubChapterId { get; private set; }
        public ScenarioPart Part { get; private set; }
        public ScenarioOption Option { get; private set; }

        /// <summary>
        /// Publicly settable, unlike most members here, yet still reset to null by
        /// ClearInfoForChapterSelectionScene.
        /// </summary>
        public ScenarioTemporaryVoice.DownloadInfo TemporaryVoiceDownloadInfo { get; set; }

        public int? ReleasedChapterNum { get; private set; }
        public int? ReplayChapterIndex { get; private set; }
        public string[] UnlockedSelections { get; private set; }

        public string ChosenUnlockChapterId { get; set; }

        public bool IsFailure { get; set; }    // 戦闘に負けたかどうか.
        public bool IsRetire { get; set; }     // 戦闘でリタイアを選んだかどうか.
        public bool IsGoBadEnd { get; set; }    // Bad End に行くどうか.

        /// <summary>
        /// These pass-throughs dereference ChapterData or SectionData directly, so reading them
        /// before SetChapter or SetSection hits a null reference.
        /// </summary>
        public int StoryId => ChapterData.StoryId;
        public int SectionId => SectionData.Id;
        /// <summary>
        /// The character id getters use ?. and return null when no character was set, instead of
        /// throwing.
        /// </summary>
        public int? SectionCharaId => SectionCharaData?.chara_id;
        public int? SectionClassId => SectionCharaData?.class_id;
        public int? ChapterCharaId => ChapterCharaData?.chara_id;
        public int? ChapterClassId => ChapterCharaData?.class_id;
        public string ChapterId => ChapterData.ChapterId;

        public UIManager.ViewScene ChapterSelectionView => SectionData.ChapterSelectionView;
        public bool IsTutorialCategory => SectionData.IsTutorialCategory;
        public bool IsTutorial => SectionData.IsTutorial;
        public bool IsTutorialReplay => SectionData.IsTutorialReplay;
        public StoryApiType StoryApiType => SectionData.StoryApiType;

        /// <summary>
        /// NextChapterId and LastChapterClearTextId give null when no chapter is set; the other
        /// chapter getters here do not.
        /// </summary>
        public string NextChapterId => ChapterData?.NextChapterId;
        public StoryChapterData.ChapterClearStatus ClearStatus => ChapterData.ClearStatus;
        public string LastChapterClearTextId => ChapterData?.LastChapterClearTextId;
        public bool ExistsSecondHalfStory => ChapterData.ExistsSecondHalfStory;
        public bool ExistsBattle => ChapterData.ExistsBattle;
        public bool IsSkipBattle => ChapterData.IsSkipBattle;
        public bool IsDoBattle => ChapterData.IsDoBattle;
        public bool IsFixedDeck => ChapterData.IsFixedDeck;
        public bool IsClassTutorial => ChapterData.IsClassTutorial;
        public bool IsReleasedAnotherEnding=> ChapterData.IsReleasedAnotherEnding;
        public string RouteName => ChapterData.RouteName;

        public bool IsFirstHalf => Part == ScenarioPart.FirstHalf;
        public bool IsSecondHalf => Part == ScenarioPart.SecondHalf;

        public bool IsPlayVoice => Option.IsPlayVoice;

        /// <summary>
        /// SubChapterId, which may be null, is handed to ChapterData, and that type picks the start
        /// and finish story ids for it.
        /// </summary>
        public int[] StartStoryIds => ChapterData.GetStartStoryIds(SubChapterId);
        public int FinishStoryId => ChapterData.GetFinishStoryId(SubChapterId);
        public int[] AllSubStoryIds => ChapterData.AllSubStoryIds;

        public SelectedStoryInfo(StoryEntranceType type)
        {
            this.StoryEntranceType = type;

            // Option is created here as well as on clear, so IsPlayVoice has an object to read
            // from the start.
            Option = new ScenarioOption(); // 無し値で初期化しておく
        }

        /// <summary> 現在の物語セクションを離れる時に保持しておくべき情報以外を初期化する。 </summary>
        public void ClearInfoForSectionSelectionScene()
        {
            // The section check means a call with no section selected leaves the leader and
            // chapter data as they are.
            if (SectionData != null)
            {
                SectionData = null;

                ClearInfoForLeaderSelectionScene();
            }
        }

        /// <summary> 現在の物語リーダー選択から離れる時に保持しておくべき情報以外を初期化する。 </summary>
        public void ClearInfoForLeaderSelectionScene()
        {
            // This clear has no guard: the section character is always dropped, then the
            // chapter-level clear runs.
            SectionCharaData = null;

            ClearInfoForChapterSelectionScene();
        }

        /// <summary> 現在の物語選択から離れる時に保持しておくべき情報以外を初期化する。 </summary>
        public void ClearInfoForChapterSelectionScene()
        {
            // With no chapter selected the whole block is skipped, so flags such as IsFailure that
            // were set without a chapter stay set.
            if (ChapterData != null)
            {
                ChapterCharaData = null;

                ChapterData = null;

                SubChapterId = null;
                Part = ScenarioPart.None;
                Option = new ScenarioOption(); // 無し値で初期化しておく

                TemporaryVoiceDownloadInfo = null;

                ReleasedChapterNum = null;
                ReplayChapterIndex = null;
                UnlockedSelections = null;

                ChosenUnlockChapterId = null;

                IsFailure = false;
                IsRetire = false;
                IsGoBadEnd = false;
            }
        }

        public void SetSection(int sectionId)
        {
            // If no section list has been loaded, FindSectionData builds a tutorial section for
            // any id; otherwise an unknown id stores null.
            var sectionData = Data.StoryWorldDataManager.FindSectionData(sectionId);
            SetSection(sectionData);
        }

        public void SetSection(StorySectionData sectionData)
        {
            SectionData = sectionData;
        }

        public void SetSectionChara(int? charaId)
        {
            // A null id stores null without asking the data manager.
            var charaData = charaId.HasValue
                ? GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(charaId.Value)
                : null;
            SetSectionChara(charaData);
        }

        public void SetSectionChara(ClassCharacterMasterData charaData)
        {
            SectionCharaData = charaData;
        }

        public void SetChapterChara(int? charaId)
        {
            var charaData = charaId.HasValue
                ? GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(charaId.Value)
                : null;
            SetChapterChara(charaData);
        }

        public void SetChapterChara(ClassCharacterMasterData charaData)
        {
            ChapterCharaData = charaData;
        }

        public void SetChapter(string chapterId, int? subChapterId)
        {
            // The sub-chapter id is stored along with the chapter it belongs to, so both are
            // replaced together.
            var chapterData = Data.StoryInfo.FindChapterData(chapterId);

            SetChapter(chapterData, subChapterId);
        }

        public void SetChapter(StoryChapterData chapterData, int? subChapterId)
        {
            ChapterData = chapterData;

            SubChapterId = subChapterId;
        }

        public void SetPart(ScenarioPart part)
        {
            Part = part;
        }

        /// <summary>
        /// The count arrives as a plain int, so after this call ReleasedChapterNum always has a
        /// value, which StoryRecoveryData reads with .Value.
        /// </summary>
        public void SetOtherInfo(int releasedChapterNum, int? replayChapterIndex, string[] unlockedSelections)
        {
            ReleasedChapterNum = releasedChapterNum;
            ReplayChapterIndex = replayChapterIndex;
            UnlockedSelections = unlockedSelections;
        }
    }

}//namespace Wizard.Story
