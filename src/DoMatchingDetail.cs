/// <summary>
/// Holds matching state, timing and battle server fields, plus winner reward info that only the two
/// methods can change. GetBattleId returns -1 for a null or empty id and otherwise parses it with
/// long.Parse. Clearing the reward resets only the flag and keeps the old grade and message.
/// </summary>
public class DoMatchingDetail
{
	public bool isEnableWinnerReward { get; private set; }

	public int winnerRewardGrade { get; private set; }

	public string winnerRewardMessage { get; private set; }

	public int matchingState;

	public int timeoutPeriod;

	public int retryPeriod;

	public string battleId;

	public string nodeServerUrl;

	public int finishLoadTask_MatchingState;

	public long GetBattleId()
	{
		if (string.IsNullOrEmpty(battleId))
		{
			return -1L;
		}
		return long.Parse(battleId);
	}

	public void SetWinnerRewardInfo(int grade, string message)
	{
		isEnableWinnerReward = true;
		winnerRewardMessage = message;
		winnerRewardGrade = grade;
	}

	public void ClearWinnerRewardInfo()
	{
		isEnableWinnerReward = false;
	}
}
