/// <summary>
/// DataMgr's data of the battle being set up: its id (replays) and the size of each side's
/// deck; and the clearing of the opponent's data when a battle ends.
/// </summary>
public partial class DataMgr
{
	public const int DEFAULT_DECK_MAX_COUNT = 40;

	/// <summary>
	/// The server's id of the battle being played or replayed; empty when none.
	/// </summary>
	public string BattleId = string.Empty;

	private int _playerDeckMaxCount = DEFAULT_DECK_MAX_COUNT;
	private int _enemyDeckMaxCount = DEFAULT_DECK_MAX_COUNT;

	public void SetDeckMaxCount(int count, bool isPlayer)
	{
		if (isPlayer)
		{
			_playerDeckMaxCount = count;
		}
		else
		{
			_enemyDeckMaxCount = count;
		}
	}

	/// <summary>
	/// Forgets the opponent of the last battle: leader, emotion, deck and deck size.
	/// </summary>
	public void ResetEnemyData()
	{
		_enemyCharaId = 0;
		_enemyEmotionId = string.Empty;
		_currentEnemyDeckData.Clear();
		_enemyDeckMaxCount = DEFAULT_DECK_MAX_COUNT;
	}
}
