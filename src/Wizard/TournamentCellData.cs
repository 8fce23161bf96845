namespace Wizard
{
	/// <summary>
	/// One slot of a tournament bracket: who plays in it, how they fared, where its line goes and
	/// how it joins the slots of the rounds before and after.
	/// </summary>
	public class TournamentCellData
	{
		public enum CellState
		{
			Blank,
			Unresolved,
			Active,
			Win,
			Lose,
			LoseByDefault,
		}

		//! Which way the line to the next round's slot goes: the lower slot of a match draws it up from below.
		public enum LineType
		{
			Up,
			Down,
			Lower = Down,
		}

		public CellState State;
		public int ViewerId;
		public string Name = "";
		public long EmblemId;
		public bool IsChampion;
		//! The last slot: the tournament's winner.
		public bool IsTerminal;
		public LineType Line;
		public TournamentRoundData Round;
		public TournamentCellData Parent;
		public TournamentCellData[] Children;
		//! A final that is played once more (the winners' bracket winner lost the first).
		public bool IsFinalMatchReset;
		//! A slot of the round before an extra match.
		public bool IsPreExtra;

		public string GetEmblemPath()
		{
			return Cute.Toolbox.ResourcesManager.GetAssetTypePath(EmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_S);
		}
	}
}
