/*
 * Builds a scenario id by joining section, class, chapter and part number with underscores, using
 * class 0 when none is given.
 */
namespace Wizard.Scenario2
{
    public static class ScenarioIdUtility
    {
        private static readonly char DELIMITER = '_';
        public static readonly string DEFAULT_SCENARIO_ID = "1_1_1_1";
        private static readonly string SUBCHAPTER = "subchapter";
        private static readonly int NO_CLASS_ID = 0;

        public static string ToScenarioId(
            int sectionId,
            int? chapterClassId,
            string chapterId,
            int? subChapterId,
            ScenarioPart part)
        {
            var classId = chapterClassId != null ? chapterClassId.Value : NO_CLASS_ID;
            var partNumber = (int)part;

            var scenarioId =
                $"{sectionId}{DELIMITER}{classId}{DELIMITER}{chapterId}{DELIMITER}{partNumber}";

            // A sub chapter suffix is added unless the sub chapter is null or SUB_CHAPTER_ALL.
            // Section 3, no class, chapter "5", a part of value 2 and sub chapter 4 give
            // "3_0_5_2_subchapter4"; without the sub chapter they give "3_0_5_2".
            return subChapterId != null && subChapterId != StoryChapterData.SUB_CHAPTER_ALL
                ? $"{scenarioId}{DELIMITER}{SUBCHAPTER}{subChapterId.Value}"
                : scenarioId;
        }
    }
}
