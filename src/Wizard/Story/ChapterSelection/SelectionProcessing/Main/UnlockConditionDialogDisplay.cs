/*
 * Stops the chain for locked or not-yet-released chapters by showing their unlock condition text,
 * using the event story variant for event entrances. Open chapters pass straight on.
 */
namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    public class UnlockConditionDialogDisplay : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            if (!param.ChapterData.IsLocked && !param.ChapterData.IsNotReleasedDisplayChapter)
            {
                ExecuteNextProcessing(param);
                return;
            }

            var text = param.ChapterData.UnlockConditionText;
            if (param.StoryEntranceType == StoryEntranceType.EventStory)
            {
                UnlockConditionDialog.OpenForEventStory(text);
            }
            else
            {
                UnlockConditionDialog.Open(text);
            }
        }
    }
}
