using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Card;
using Wizard.Battle.Player;

/// <summary>
/// A puzzle battle: the board is the puzzle's (play points, hand, followers, the enemy leader's
/// life and board), the player has one turn. Defeating the enemy leader clears it; ending the turn
/// without doing so fails it, judged as the enemy's turn comes. A retry lays the board out again
/// and counts the retries (sent with the finish).
/// </summary>
public class PuzzleBattleManager : SingleBattleMgr
{
	private IDictionary<int, CardBasePrm> _cardMaster;

	public PuzzleQuestData PuzzleQuestData { get; private set; }

	public int RetryCount { get; private set; }

	public override bool IsPuzzleMgr { get { return true; } }

	public PuzzleBattleManager()
		: this(Environment.TickCount)
	{
	}

	public PuzzleBattleManager(int randomSeed)
		: base(randomSeed)
	{
	}

	/// <summary>
	/// Lays out the puzzle's board and starts the player's turn.
	/// </summary>
	public void SetupPuzzle(PuzzleQuestData puzzle, IDictionary<int, CardBasePrm> cardMaster)
	{
		PuzzleQuestData = puzzle;
		_cardMaster = cardMaster;
		SetupBattle(puzzle.PlayerClan, Cards(puzzle.PlayerDeck), puzzle.EnemyClan, Cards(puzzle.EnemyDeck), true);
		// The play points grow a turn at a time, as in a battle; the puzzle's turn is the last.
		for (int i = 1; i < puzzle.PlayerPp; i++)
		{
			BattlePlayer.TurnStart(SkillProcessor);
		}
		SkillProcessor.Run();
		PutInPlay(BattlePlayer, puzzle.PlayerField);
		PutInPlay(BattleEnemy, puzzle.EnemyField);
		foreach (CardBasePrm prm in Cards(puzzle.PlayerHand))
		{
			BattlePlayer.MoveToHand(BattlePlayer.CreateNextIndexCard(prm));
		}
		int damage = BattleEnemy.Class.Life - puzzle.EnemyLife;
		if (damage > 0)
		{
			BattleEnemy.Class.Damage(damage);
		}
		StartBattle();
	}

	/// <summary>
	/// Lays the same puzzle out again after a failure or a give-up.
	/// </summary>
	public void Retry()
	{
		if (PuzzleQuestData == null)
		{
			return;
		}
		RetryCount++;
		SetupPuzzle(PuzzleQuestData, _cardMaster);
	}

	/// <summary>
	/// The puzzle is judged before the frame runs: once the enemy's turn has come with the enemy
	/// leader standing, the player failed.
	/// </summary>
	public override void Update(float dt)
	{
		JudgeTurnEnd();
		base.Update(dt);
	}

	public void JudgeTurnEnd()
	{
		if (IsBattleEnd || BattlePlayer == null || !BattleEnemy.IsSelfTurn)
		{
			return;
		}
		BattlePlayer.SetLose(BattlePlayerBase.LoseReason.Special);
		CheckBattleEnd();
	}

	private List<CardBasePrm> Cards(IEnumerable<int> ids)
	{
		return ids.Select(id => _cardMaster[id]).ToList();
	}

	private void PutInPlay(BattlePlayerBase player, IEnumerable<int> ids)
	{
		List<BattleCardBase> cards = Cards(ids).Select(player.CreateNextIndexCard).ToList();
		if (cards.Count == 0)
		{
			return;
		}
		player.Summon(cards, SkillProcessor);
		SkillProcessor.Run();
	}
}
