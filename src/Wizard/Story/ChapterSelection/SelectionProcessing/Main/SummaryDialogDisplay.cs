/*
 * Shows the chapter summary, where the player chooses whether to play voice and, for
 * duplicate-class chapters, which character to use. The choices go to IsPlayVoice and
 * CharaDataSelectedInSummaryDialog, which the download, deck and character steps read.
 */
namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    public class SummaryDialogDisplay : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            // Cleared on entry, so both stay null until next is pressed.
            param.IsPlayVoice                     = null;
            param.CharaDataSelectedInSummaryDialog = null;
            
            DialogBase summaryDialog;
            // Only duplicate-class chapters ask for a character. The plain dialog reports none, so
            // CharaDataSelectedInSummaryDialog stays null for every other chapter.
            if (param.ChapterData.IsDuplicateDeckClass)
            {
                summaryDialog = SummaryWithCharaSelectionDialog.Open(param.CommonPrefabContainer.SummaryWithCharaSelectionDialogPrefab,
                                                                     param.ScenarioSummary,
                                                                     param.ChapterData, param.SubChapterId, 
                                                                     (isPlayVoice, selectedCharaData) => OnClickNextButton(param, isPlayVoice, selectedCharaData));
            }
            else
            {
                summaryDialog = SummaryDialog.Open(param.CommonPrefabContainer.SummaryDialogPrefab, 
                                                   param.ScenarioSummary,
                                                   param.SectionData,
                                                   param.ChapterData, param.SubChapterId,
                                                   isPlayVoice => OnClickNextButton(param, isPlayVoice, null));
            }

            // Layered above the sub chapter dialog, which stays open beneath it.
            var subChapterSelectionDialog = param.SubChapterSelectionDialog;
            if (subChapterSelectionDialog != null)
            {
                summaryDialog.SetPanelDepthAboveDialog(subChapterSelectionDialog);
            }
        }
        
        void OnClickNextButton(Parameter param, bool isPlayVoice, ClassCharacterMasterData selectedCharaData)
        {
            param.IsPlayVoice = isPlayVoice;
            param.CharaDataSelectedInSummaryDialog = selectedCharaData;
            // Closing the sub chapter dialog only now keeps it visible behind the summary until
            // the player commits.
            var subChapterSelectionDialog = param.SubChapterSelectionDialog;
            if (subChapterSelectionDialog != null)
            {
                subChapterSelectionDialog.CloseWithoutSelect();
                param.SubChapterSelectionDialog = null;
            }
                    
            ExecuteNextProcessing(param);
        }
    }
}
