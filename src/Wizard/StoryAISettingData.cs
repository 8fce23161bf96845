/*
 * Holds one story-mode AI setting row, parsed from a string array into five integers and one flag
 * in a fixed column order.
 */
namespace Wizard
{
	public class StoryAISettingData {

		//SerialVersion
		public int EnemyAiId {get; private set;}
		public int DeckId { get; private set; }
		public int StyleId { get; private set; }
		public int EmoteId { get; private set; }
		public int LogicLevel { get; private set; }
		public bool UseInnerEmote { get; private set; }
		
		/// <summary>
		/// Columns are read in order EnemyAiId, DeckId, StyleId, EmoteId, LogicLevel,
		/// UseInnerEmote; fewer than six throw IndexOutOfRangeException.
		/// </summary>
		public StoryAISettingData(string[] columns)
		{
			
			int columnIndex = 0;

			//SerialVersion
			EnemyAiId = AIScriptParser.ParseInt(columns [columnIndex++]);
			DeckId = AIScriptParser.ParseInt(columns [columnIndex++]);
			StyleId = AIScriptParser.ParseInt(columns [columnIndex++]);
			EmoteId = AIScriptParser.ParseInt(columns [columnIndex++]);
			LogicLevel = AIScriptParser.ParseInt(columns [columnIndex++]);
			// Any positive value gives true; 0 or a negative value gives false.
			UseInnerEmote = AIScriptParser.ParseInt(columns [columnIndex++]) > 0;
		}
	}
}
