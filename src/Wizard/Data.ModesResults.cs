namespace Wizard
{
	/// <summary>
	/// Holders of the modes' finish answers and ranking seasons, replaced by the tasks that read
	/// them.
	/// </summary>
	public partial class Data
	{
		public static Scripts.Network.Data.TaskData.Arena.Finish ArenaBattleFinish = new Scripts.Network.Data.TaskData.Arena.Finish();
		public static PracticeFinish PracticeFinish = new PracticeFinish();
		public static PracticePuzzleFinishData PracticePuzzleFinishData = new PracticePuzzleFinishData();
		public static Scripts.Network.Data.TableData.Ranking.RankingPeriodList RankingPeriodList = new Scripts.Network.Data.TableData.Ranking.RankingPeriodList();

		/// <summary>
		/// The player's master point seasons, one per format; read by format or by its number.
		/// </summary>
		public static readonly MasterPointHistoriesTable RankingMasterMyHistories = new MasterPointHistoriesTable();

		public class MasterPointHistoriesTable
		{
			private readonly System.Collections.Generic.Dictionary<Format, Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories> values =
				new System.Collections.Generic.Dictionary<Format, Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories>();

			/// <summary>
			/// Null until the histories task has read the format.
			/// </summary>
			public Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories this[Format format]
			{
				get
				{
					Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories value;
					return values.TryGetValue(format, out value) ? value : null;
				}
				set { values[format] = value; }
			}

			public Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories this[int format]
			{
				get { return this[(Format)format]; }
				set { this[(Format)format] = value; }
			}

			public bool TryGetValue(int format, out Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories value)
			{
				value = this[format];
				return value != null;
			}
		}
	}
}
