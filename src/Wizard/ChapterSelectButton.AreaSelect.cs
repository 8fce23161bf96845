namespace Wizard
{
    public partial class ChapterSelectButton
    {
        /// <summary>
        /// The asset bundle path of a chapter's header (not the object inside it), as the area
        /// select screen registers it before loading.
        /// </summary>
        public static string GetHeaderPath(StoryChapterData chapterData)
        {
            return GetHeaderPath(chapterData, false);
        }
    }
}
