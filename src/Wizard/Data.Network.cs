using LitJson;
using Wizard.Scripts.Network.Data.TaskData;

namespace Wizard
{
	/// <summary>
	/// The gift box answer (gift/top): the gifts waiting and the ones received.
	/// </summary>
	public class MailTopInfo : HeaderData
	{
		public MailDataDetail data = new MailDataDetail();
	}

	/// <summary>
	/// The holders of Data that the network tasks fill: votes, rooms, the crossover season, the
	/// treasure box campaign, gifts, the item history and the battle pass period.
	/// </summary>
	public partial class Data
	{
		/// <summary>
		/// The formats a rank match is played in, as Data.CurrentFormat holds them.
		/// </summary>
		public static class RankMatchingFormat
		{
			public const Format Rotation = Format.Rotation;
		}

		public static VoteData VoteInfo = new VoteData();

		//! The id of the last room battle created or entered (as the room APIs send it).
		public static string LastRoomBattleId = string.Empty;

		public static CrossoverData Crossover = new CrossoverData();

		public static TreasureBoxCp TreasureBoxCp = new TreasureBoxCp();

		public static MailTopInfo MailTop = new MailTopInfo();

		public static ItemAcquireHistoryInfo ItemAcquireHistoryInfo = new ItemAcquireHistoryInfo();

		//! True while a battle pass season runs (from the last my-page answer).
		public static bool IsBattlePassPeriod { get; private set; }

		/// <summary>
		/// Reads the master tables again (after a language switch or at start), so the texts they
		/// hold come out in the current language.
		/// </summary>
		public static void Initialize()
		{
			Master.Refresh();
		}

		/// <summary>
		/// Takes the battle pass period flag of a my-page answer's data; an answer without it
		/// means no season runs.
		/// </summary>
		public static void ParseIsBattlePassPeriod(JsonData data)
		{
			IsBattlePassPeriod = data != null && data.IsObject && data.GetValueOrDefault("is_battle_pass_period", false);
		}
	}
}
