/*
 * Adds one selectable choice to the scenario view's choice manager and puts the scenario into the
 * wait-for-choice state. The choice carries a callback for when it is picked. The callback moves
 * the controller's execution index to the choice's tag, resumes execution, and records the result
 * and the chapter id on the scenario.
 */
using System.Linq;

namespace Wizard.ScenarioCommand
{
    public class ChoicesCommand : CommandBase
    {
        public ChoicesCommandArgs Args { get; }

        public ChoicesCommand(CommandCtorParam param) : base(param, typeof(ChoicesCommandArgs))
        {
            Args = (ChoicesCommandArgs)BaseArgs;
            // Marking the command as a choice makes skip mode end at this step, and lets
            // GetSkipEndType report Choices.
            Info.SkipEndType = ScenarioSkipEndType.Choices;
            Info.TextId = Args.TextId;
        }

        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            AddChoiceData(Args.TextId, Args.Tag, Args.Result, Args.UnlockChapterId);
        }

        private void AddChoiceData(string textId, string tag, ScenarioResultType? result, string unlockChapterId)
        {
            var unlockedChaptersByChoice = ScenarioView.UnlockedChaptersByChoice;
            // If the view has no unlocked-chapter collection, the choice counts as not unlocked.
            var data = new ScenarioChoiceData
                (
                    textId,
                    GetText(textId),
                    unlockedChaptersByChoice?.Contains(unlockChapterId) ?? false,
                    () => OnChoose(tag, result, unlockChapterId)
                );

            ScenarioView.ChoicesManager.AddChoiceData(data);

            ScenarioSystem.SetState(Scenario.STATE.TRANSWAIT_CHOICES_CHOSEN);
        }

        private string GetText(string textId)
        {
            ScenarioSystem.IndividualTextList.TryGetValue(textId, out var text);
            return RubyText.ReplaceDotTagToRubyTag(text);
        }

        private void OnChoose(string tag, ScenarioResultType? result, string unlockChapterId)
        {
            // The jump comes first, so the next ExecuteStep resumes at the command after the tag.
            CommandController.JumpToTag(tag);

            ScenarioSystem.SetState(Scenario.STATE.EXEC);

            ScenarioSystem.Result = result ?? ScenarioResultType.None;
            ScenarioSystem.ChosenUnlockChapterId = unlockChapterId;
        }
    }
}
