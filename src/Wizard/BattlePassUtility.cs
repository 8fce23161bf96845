using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The battle pass's level table (Data.Load.data.BattlePassLevelInfoList, one entry a level
	/// with the total points it needs) read as the points to the next level and the points that
	/// reach the top level.
	/// </summary>
	public static class BattlePassUtility
	{
		private static List<BattlePassLevelInfo> Levels
		{
			get { return Data.Load.data.BattlePassLevelInfoList; }
		}

		//! The total points of the top level; more points count for nothing.
		public static int BattlePassMaxPoint
		{
			get { return Levels.Count == 0 ? 0 : Levels[Levels.Count - 1].RequiredPoint; }
		}

		//! The points from level to the next one; 0 at the top level.
		public static int NextLevelRequiredPoint(int level)
		{
			if (level < 0 || level + 1 >= Levels.Count)
			{
				return 0;
			}
			return Levels[level + 1].RequiredPoint - Levels[level].RequiredPoint;
		}
	}
}
