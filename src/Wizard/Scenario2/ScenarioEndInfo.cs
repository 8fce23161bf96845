/*
 * Carries how a scenario ended to end processing: the retire and ending flags, a chosen chapter id
 * and the scene change sound.
 */
namespace Wizard.Scenario2
{
    public class ScenarioEndInfo
    {
        //
        // Properties
        //
        public bool IsRetired { get; }
        public bool IsSelectedBadEnding { get; }
        public bool IsSelectedAnotherEnding { get; }
        public string ChosenUnlockChapterId { get; }
        public Se.TYPE SceneChangeSeType { get; }

        /// <summary>
        /// A scenario fails on retire or on a bad ending; choosing the other ending alone still
        /// counts as success, and IsSucceeded is the exact negation.
        /// </summary>
        public bool IsFailed => IsRetired || IsSelectedBadEnding;
        public bool IsSucceeded => !IsFailed;

        //
        // Impl.
        //
        public ScenarioEndInfo(
            bool isRetired,
            bool isSelectedBadEnding,
            bool isSelectedAnotherEnding,
            string chosenUnlockChapterId,
            Se.TYPE sceneChangeSeType)
        {
            IsRetired = isRetired;
            IsSelectedBadEnding = isSelectedBadEnding;
            IsSelectedAnotherEnding = isSelectedAnotherEnding;
            ChosenUnlockChapterId = chosenUnlockChapterId;
            SceneChangeSeType = sceneChangeSeType;
        }
    }
}
