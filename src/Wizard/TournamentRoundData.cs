using System.Collections.Generic;

namespace Wizard
{
	/// <summary>One column of a tournament bracket: its slots and the matches there are to watch.</summary>
	public class TournamentRoundData
	{
		public int RoundNo;
		public List<TournamentCellData> Cells = new List<TournamentCellData>();
		public List<TournamentWatchData> Watchs = new List<TournamentWatchData>();
		public bool IsExtraRound;
	}
}
