/*
 * Builds a practice puzzle group from server JSON, looks up its title through system text, and
 * derives its clear progress from its puzzle list.
 */
using System.Linq;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// 自主制作のデータ
	/// </summary>
	public class PracticePuzzleData
	{
		public int GroupdId { get; private set; }

		public string Title { get; private set; }

		public int CurrentClearCount { get; private set; }

		public int MaxClearCount { get; private set; }

		public bool IsMissionTarget { get; private set; }

		/// <summary>
		/// クリアしているかどうか
		/// </summary>
		public bool IsClear 
		{
			// With 3 of 5 puzzles cleared this is false, and an empty puzzle list gives 0 >= 0, so
			// it counts as cleared.
			get { return CurrentClearCount >= MaxClearCount; }
		}

		public PracticePuzzleData(JsonData json)
		{
			GroupdId = json["puzzle_master_id"].ToInt();
			IsMissionTarget = json["is_mission_target"].ToBoolean();
			Title = Data.SystemText.Get(json["basic_title_text_id"].ToString());
			var puzzleData = PuzzleQuestSelectDialog.CreateDisplayData(true, json["puzzle_data"]);
			MaxClearCount = puzzleData.Count;
			CurrentClearCount = puzzleData.Count(puzzle => puzzle.IsCleared);
		}
	}
}
