/*
 * Holds one rank-match AI setting row, parsed into four integers from a string array in a fixed
 * column order.
 */
namespace Wizard
{
    public class RankMatchAISettingData
    {
        //SerialVersion
        public int EnemyAiId { get; private set; }
        public int ClassId { get; private set; }
        public int DeckId { get; private set; }
        public int StyleId { get; private set; }

        /// <summary>
        /// Columns are read in order EnemyAiId, ClassId, DeckId, StyleId; fewer than four throw
        /// IndexOutOfRangeException.
        /// </summary>
        public RankMatchAISettingData(string[] columns)
        {
            int columnIndex = 0;
            //SerialVersion

            EnemyAiId = AIScriptParser.ParseInt(columns[columnIndex++]);
            ClassId = AIScriptParser.ParseInt(columns[columnIndex++]);
            DeckId = AIScriptParser.ParseInt(columns[columnIndex++]);
            StyleId = AIScriptParser.ParseInt(columns[columnIndex++]);
        }
    }
}
