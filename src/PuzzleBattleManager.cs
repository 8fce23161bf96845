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
		PhaseCreator = new PuzzlePhaseCreator(this);
		// The card views load their looks through the battle's resource manager.
		BattleResourceMgr = new Wizard.Battle.Resource.BattleResourceMgr();
	}

	/// <summary>The puzzle has no mulligan: the opening leads to the turn laid out.</summary>
	private class PuzzlePhaseCreator : Wizard.Battle.Phase.SingleBattlePhaseCreator
	{
		public PuzzlePhaseCreator(BattleManagerBase battleMgr) : base(battleMgr) { }

		public override Wizard.Battle.Phase.IPhase CreateMulliganPhase()
		{
			// The status panel shows the PP the board was laid out with.
			BattleManagerBase.GetIns().VfxMgr.RegisterSequentialVfx(new Wizard.Battle.View.Vfx.PpChangeVfx(BattleManagerBase.GetIns().BattlePlayer));
			return CreateMainPhase();
		}
	}

	/// <summary>
	/// The battle scene sets the battle up from the program's data: the board is the puzzle
	/// chosen (DataMgr.PuzzleQuestId), its cards from the battle's card master.
	/// </summary>
	public override void SetupBattle(CardBasePrm.ClanType playerClan, IEnumerable<CardBasePrm> playerDeck,
		CardBasePrm.ClanType enemyClan, IEnumerable<CardBasePrm> enemyDeck, bool isFirst)
	{
		if (PuzzleQuestData == null)
		{
			int id = GameMgr.GetIns().GetDataMgr().PuzzleQuestId;
			SetupPuzzle(Wizard.Data.Master.PuzzleQuestDataList.First(p => p.Id == id), null);
			return;
		}
		base.SetupBattle(playerClan, playerDeck, enemyClan, enemyDeck, isFirst);
	}

	/// <summary>Leaving the puzzle's battle ends the puzzle: the next battle is made as its kind asks.</summary>
	public override void DisposeBattleGameObj()
	{
		base.DisposeBattleGameObj();
		if (GameMgr.GetIns() != null)
		{
			GameMgr.GetIns().IsPuzzleQuest = false;
		}
	}

	/// <summary>
	/// Lays out the puzzle's board and starts the player's turn.
	/// </summary>
	public void SetupPuzzle(PuzzleQuestData puzzle, IDictionary<int, CardBasePrm> cardMaster)
	{
		PuzzleQuestData = puzzle;
		_cardMaster = cardMaster;
		SetupBattle(puzzle.PlayerClan, Cards(puzzle.PlayerDeck), puzzle.EnemyClan, Cards(puzzle.EnemyDeck), true);
		PutInPlay(BattlePlayer, puzzle.PlayerField);
		PutInPlay(BattleEnemy, puzzle.EnemyField);
		StartBattle();
		// The puzzle's turn is its PP's turn: the hands are only what the puzzle gives (the
		// opening and turn-start draws go back to the decks), the enemy leader has its life.
		BattlePlayer.SetupTutorialState(null, null, BattlePlayerBase.CLASS_LIFE, puzzle.PlayerPp + 1, BattlePlayer.Ep, 0, puzzle.PlayerPp + 1, 0, 0);
		BattleEnemy.SetupTutorialState(null, null, puzzle.EnemyLife, 0, BattleEnemy.Ep, 0, 0, 0, 0);
		foreach (CardBasePrm prm in Cards(puzzle.PlayerHand))
		{
			BattlePlayer.MoveToHand(BattlePlayer.CreateNextIndexCard(prm));
		}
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
		if (IsBattleEnd || BattlePlayer.Class == null || !BattleEnemy.IsSelfTurn)
		{
			return;
		}
		BattlePlayer.SetLose(BattlePlayerBase.LoseReason.Special);
		CheckBattleEnd();
	}

	private List<CardBasePrm> Cards(IEnumerable<int> ids)
	{
		return ids.Select(id => _cardMaster != null ? _cardMaster[id] : Wizard.CardMaster.GetInstanceForBattle().GetCardParameterFromId(id) as CardBasePrm).ToList();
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
