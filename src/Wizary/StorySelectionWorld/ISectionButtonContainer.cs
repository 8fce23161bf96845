using System.Collections.Generic;

namespace Wizary.StorySelectionWorld
{
    /// <summary>
    /// Lays out a world's section buttons; one layout for two or fewer sections, another for three
    /// or more.
    /// </summary>
    public interface ISectionButtonContainer
    {
        void Init(IReadOnlyList<SectionButton> buttons);

        void ResetPosition();

        void FocusOn(int sectionId);
    }
}
