using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// A group of puzzles as the puzzle APIs send it: {puzzle_master_id, is_mission_target,
	/// basic_title_text_id, puzzle_data: [{puzzle_id, ...}]}. The puzzles to show are those
	/// of the puzzle master that the answer lists, in its order.
	/// </summary>
	public class PuzzleQuestInfo
	{
		public int GroupId { get; private set; }
		public bool IsMissionTarget { get; private set; }
		public string TitleTextId { get; private set; }
		public List<PuzzleQuestData> DisplayDatas { get; private set; } = new List<PuzzleQuestData>();

		public PuzzleQuestInfo(JsonData data)
		{
			TitleTextId = string.Empty;
			if (data == null || !data.IsObject)
			{
				return;
			}
			GroupId = data.GetValueOrDefault("puzzle_master_id", 0);
			IsMissionTarget = data.GetValueOrDefault("is_mission_target", false);
			TitleTextId = data.GetValueOrDefault("basic_title_text_id", string.Empty);
			JsonData puzzles;
			if (!data.TryGetValue("puzzle_data", out puzzles) || puzzles == null || !puzzles.IsArray)
			{
				return;
			}
			for (int i = 0; i < puzzles.Count; i++)
			{
				int id = puzzles[i].GetValueOrDefault("puzzle_id", 0);
				PuzzleQuestData puzzle = Data.Master.PuzzleQuestDataList.Find(x => x.Id == id);
				if (puzzle != null)
				{
					DisplayDatas.Add(puzzle);
				}
			}
		}
	}
}
