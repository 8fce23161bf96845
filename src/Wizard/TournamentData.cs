using System.Collections.Generic;

namespace Wizard
{
	/// <summary>One bracket of a tournament (the winners' or the losers'), round by round.</summary>
	public class TournamentData
	{
		public List<TournamentRoundData> Rounds = new List<TournamentRoundData>();

		//! Adds the emblems of every player in the bracket that the list does not hold yet.
		public void CollectResourcePath(ref List<string> pathList)
		{
			foreach (TournamentRoundData round in Rounds)
			{
				foreach (TournamentCellData cell in round.Cells)
				{
					if (cell == null || cell.ViewerId == 0)
					{
						continue;
					}
					string path = cell.GetEmblemPath();
					if (!pathList.Contains(path))
					{
						pathList.Add(path);
					}
				}
			}
		}
	}
}
