/*
 * Holds one practice-mode AI setting row, parsed into seven integers from a string array in a
 * fixed column order.
 */
namespace Wizard
{
	public class PracticeAISettingData {

		//SerialVersion
		public int ClassId { get; private set; }
		public int Difficulty { get; private set; }
		public int DeckId { get; private set; }
		public int StyleId { get; private set; }
		public int EmoteId { get; private set; }
		public int LogicLevel { get; private set; }
		public int MaxLife { get; private set; }
		
		/// <summary>
		/// Columns are read in order ClassId, Difficulty, DeckId, StyleId, EmoteId, LogicLevel,
		/// MaxLife; extra columns are ignored and fewer than seven throw IndexOutOfRangeException.
		/// </summary>
		public PracticeAISettingData(string[] columns)
		{
			
			int columnIndex = 0;

			//SerialVersion
			ClassId = AIScriptParser.ParseInt(columns [columnIndex++]);
			Difficulty = AIScriptParser.ParseInt(columns [columnIndex++]);
			DeckId = AIScriptParser.ParseInt(columns [columnIndex++]);
			StyleId = AIScriptParser.ParseInt(columns [columnIndex++]);
			EmoteId = AIScriptParser.ParseInt(columns [columnIndex++]);
			LogicLevel = AIScriptParser.ParseInt(columns [columnIndex++]);
			MaxLife = AIScriptParser.ParseInt(columns [columnIndex++]);
		}
	}
}
