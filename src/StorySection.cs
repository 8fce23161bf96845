/// <summary>
/// Holds the tutorial section id as a static read-only int.
/// </summary>
public class StorySection
{
    public static readonly int TUTORIAL_SECTION_ID;
}
