namespace Wizard
{
    /// <summary>
    /// What the class (leader) selection page is opened for; passed as the scene parameter of
    /// UIManager.ViewScene.ClassSelectionPage.
    /// </summary>
    public class ClassSelectionPageParam
    {
        public enum SelectionPurpose
        {
            /// <summary>Choosing the leader whose story is played.</summary>
            Story,
            /// <summary>Choosing the class for a practice battle.</summary>
            Practice,
        }

        public SelectionPurpose Purpose { get; private set; }

        private ClassSelectionPageParam(SelectionPurpose purpose)
        {
            Purpose = purpose;
        }

        public static ClassSelectionPageParam CreateStorySelect()
        {
            return new ClassSelectionPageParam(SelectionPurpose.Story);
        }

        public static ClassSelectionPageParam CreatePracticeSelect()
        {
            return new ClassSelectionPageParam(SelectionPurpose.Practice);
        }
    }
}
