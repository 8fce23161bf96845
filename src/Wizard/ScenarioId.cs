/*
 * Builds a scenario id by joining section, class (0 when null), chapter and the part's integer
 * value with underscores. When a subchapter other than null or SUB_CHAPTER_ALL is given,
 * "_subchapter" and its number are appended. For example, section 1, no class, chapter "3", a part
 * valued 2 and subchapter 4 give "1_0_3_2_subchapter4".
 */
namespace Wizard
{
    public static class ScenarioId
    {
        private static readonly char SCENARIOID_DELIMITER = '_';
        private static readonly string SCENARIOID_SUBCHAPTER = "subchapter";
        private static readonly int SCENARIOID_CLASS_NONE = 0;

        public static string GetScenarioId(int sectionId, int? chapterClassId, string chapterId, int? subChapterId, ScenarioPart part)
        {
            int classId = chapterClassId != null ? chapterClassId.Value : SCENARIOID_CLASS_NONE;
            int partId = (int)part;

            string scenarioId = string.Format("{0}{1}{2}{3}{4}{5}{6}", sectionId, SCENARIOID_DELIMITER, classId, SCENARIOID_DELIMITER, chapterId, SCENARIOID_DELIMITER, partId);

            if (subChapterId == null || subChapterId == StoryChapterData.SUB_CHAPTER_ALL)
            {
                return scenarioId;
            }
            return string.Format("{0}{1}{2}{3}", scenarioId, SCENARIOID_DELIMITER, SCENARIOID_SUBCHAPTER, subChapterId.Value);
        }
    }
}
