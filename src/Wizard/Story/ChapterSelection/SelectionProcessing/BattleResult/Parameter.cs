/*
 * Shared, mutable state passed along the chain of battle-result steps. Fixed inputs come from the
 * constructor, and the steps fill or clear the settable properties. The expression-bodied
 * properties read through SelectedStoryInfo or ChapterCharaData on every access.
 */
using System;
using UnityEngine;

namespace Wizard.Story.ChapterSelection.SelectionProcessing.BattleResult
{
    public class Parameter
    {
        public MonoBehaviour CoroutineObject { get; }
        public SelectedStoryInfo SelectedStoryInfo { get; }
        public Format DeckSelectionDialogDefaultFormat { get; }
        public DeckAttributeType DeckSelectionDialogDefaultAttribute { get; }
        public Action DeckSelectionDialogCloseCallback { get; }
        public Action DeckDecideCallback { get; }
        /// <summary>
        /// Starts from SelectedStoryInfo.IsPlayVoice and can be changed by the player's choice in
        /// the confirm dialog.
        /// </summary>
        public bool IsPlayVoice { get; set; }
        /// <summary>
        /// Set only when a download is needed; cleared after the download finishes or when voice is
        /// declined.
        /// </summary>
        public ScenarioTemporaryVoice.DownloadInfo TemporaryVoiceDownloadInfo { get; set; }
        public DialogBase DeckSelectionDialog { get; set; }
        public DeckData DeckData { get; set; }
        public ClassCharacterMasterData ChapterCharaData { get; set; }

        public int SectionId => SelectedStoryInfo.SectionId;
        public int? SectionCharaId => SelectedStoryInfo.SectionCharaId;
        public int? SectionClassId => SelectedStoryInfo.SectionClassId;
        public StoryChapterData ChapterData => SelectedStoryInfo.ChapterData;
        public string ChapterId => SelectedStoryInfo.ChapterId;
        public int? SubChapterId => SelectedStoryInfo.SubChapterId;
        /// <summary>
        /// Throws NullReferenceException until ChapterCharaData has been set.
        /// </summary>
        public int ChapterCharaId => ChapterCharaData.chara_id;
        public int ChapterClassId => ChapterCharaData.class_id;

        /// <summary>
        /// Given to the deck dialog only for chapters with IsDuplicateDeckClass; otherwise null.
        /// </summary>
        public ClassCharacterMasterData CharaDataSelectedInSummaryDialog =>
            ChapterData.IsDuplicateDeckClass ? SelectedStoryInfo.ChapterCharaData : null;

        public Parameter(
            MonoBehaviour coroutineObject,
            SelectedStoryInfo selectedStoryInfo,
            Format deckSelectionDialogDefaultFormat,
            DeckAttributeType deckSelectionDialogDefaultAttribute,
            Action deckSelectionDialogCloseCallback,
            Action deckDecideCallback)
        {
            CoroutineObject = coroutineObject;
            SelectedStoryInfo = selectedStoryInfo;
            IsPlayVoice = selectedStoryInfo.IsPlayVoice;
            DeckSelectionDialogDefaultFormat = deckSelectionDialogDefaultFormat;
            DeckSelectionDialogDefaultAttribute = deckSelectionDialogDefaultAttribute;
            DeckSelectionDialogCloseCallback = deckSelectionDialogCloseCallback;
            DeckDecideCallback = deckDecideCallback;
        }
    }
}
