/// <summary>
/// Holds room battle setup state: a flag for whether a deck was used, and tweet dialog lottery data
/// that starts non-null with an empty banner name. The nested Result class pairs a class id with an
/// event battle outcome.
/// </summary>
public class InitializeRoomBattle : HeaderData
{
	public class LotteryDataInRoom
	{
		public bool IsShowTweetDialog { get; set; }

		public string BannerNameOnTweetDialog { get; set; } = string.Empty;
	}

	public class Result
	{
		public int _classId;

		public EventBattleResult _result;

		public Result(int classId, EventBattleResult result)
		{
			_classId = classId;
			_result = result;
		}
	}

	public bool IsUsedDeck { get; set; }

	public LotteryDataInRoom LotteyDataInRoom { get; set; } = new LotteryDataInRoom();
}
