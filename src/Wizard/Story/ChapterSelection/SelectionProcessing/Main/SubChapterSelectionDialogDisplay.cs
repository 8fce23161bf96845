/*
 * Lets the player pick a sub chapter when the chapter has them, and stores the chosen id and the
 * still-open dialog on Parameter. Chapters without sub chapters pass on with both values null.
 */
namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    public class SubChapterSelectionDialogDisplay : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            // Reset first so a skipped step leaves no stale sub chapter for the summary step,
            // which reads SubChapterId.
            param.SubChapterSelectionDialog = null;
            param.SubChapterId = null;

            if (!param.ChapterData.ExistsSubChapter)
            {
                ExecuteNextProcessing(param);
                return;
            }

            param.CoroutineObject.StartCoroutine(new SubChapterSelectionDialog().OpenCoroutine(param.CommonPrefabContainer.SubChapterSelectionDialogPrefab,
                                                                                               param.ScenarioSummary,
                                                                                               param.SectionId, param.SectionClassId,
                                                                                               param.ChapterData,
                                                                                               (dialog, subChapterId) => OnClickNextButton(param, dialog, subChapterId)));
        }
        
        /// <summary>
        /// The dialog stays open so the summary dialog can be placed above it; the summary step
        /// closes it.
        /// </summary>
        void OnClickNextButton(Parameter param, DialogBase dialog, int subChapterId)
        {
            param.SubChapterSelectionDialog = dialog;
            param.SubChapterId = subChapterId;
            
            ExecuteNextProcessing(param);
        }
    }
}
