/// <summary>
/// Outcome of an event battle: lose, win or no contest, numbered 0 to 2.
/// </summary>
public enum EventBattleResult
{
	Lose = 0,

	Win = 1,

	NoContest = 2
}
