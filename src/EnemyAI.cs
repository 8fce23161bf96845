using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The computer opponent of a solo battle. In its turn it plays the most expensive cards it can
/// afford, evolves its strongest follower when it may, then attacks: ward followers first,
/// the class when the attack finishes it or nothing can be traded well, else the follower it
/// can destroy while surviving (or the biggest it can destroy at all). It ends its turn when
/// nothing more can be done, through the same operations the player uses.
/// </summary>
public partial class EnemyAI : IEnemyAI
{
    private const int MAX_ACTIONS_PER_TURN = 64;

    /// <summary>The tokens of the AI's lines of play (AITokenDrawUtility draws them).</summary>
    public readonly Wizard.AITokenManager tokenManager = new Wizard.AITokenManager();

    private BattlePlayerBase _self;
    private BattlePlayerBase _opponent;
    private bool _isStopped;

    public BattlePlayerBase Self { get { return _self; } }

    public virtual bool IsStackAction { get { return _isStackAction; } }

    public virtual bool IsConnectNetwork { get { return _isConnectNetwork; } }

    /// <summary>
    /// Set while the AI is taking its turn.
    /// </summary>
    public bool IsAIExecution { get; private set; }

    public int ClassId { get; private set; }

    public Wizard.AI_LOGIC_LV LogicLv { get; private set; }

    public string DeckName { get; private set; }

    public bool SetUpBattleState(int classId, Wizard.AI_LOGIC_LV logicLv, string deckName, string styleName, string emoteName, int enemyAiID = -1)
    {
        ClassId = classId;
        LogicLv = logicLv;
        DeckName = deckName;
        return true;
    }

    /// <summary>
    /// Puts the cards costing more than 3 into dstList: the AI swaps them in the mulligan.
    /// </summary>
    public void Mulligan(List<BattleCardBase> dstList, BattlePlayerBase selfBattlePlayer, BattlePlayerBase opponentBattlePlayer)
    {
        dstList.AddRange(selfBattlePlayer.HandCardList.Where(c => c.Cost > Wizard.Battle.Phase.MulliganPhase.AI_KEEP_MAX_COST));
    }

    public void TurnEnd()
    {
        IsAIExecution = false;
        StopWeakLogicTimer();
    }

    public virtual void Retire()
    {
        _isStopped = true;
        _self.BattleMgr.Retire();
    }

    public virtual void Disconnect()
    {
        _isConnectNetwork = false;
    }

    public virtual void Reconnect()
    {
        _isConnectNetwork = true;
    }

    public virtual void CleanupStackedAction()
    {
        ExecuteActionOperationQueue();
    }

    /// <summary>The board as the AI last weighed it (see UpdateAICurrentVirtualField).</summary>
    public float CurrentFieldAdvantage { get; private set; }

    /// <summary>
    /// The AI weighs the board again (after operations it did not see happen, as a recovery
    /// replays them); isForce weighs it even while the AI is not playing.
    /// </summary>
    public void UpdateAICurrentVirtualField(bool isForce = false)
    {
        if (_self == null || (!isForce && !IsAIExecution && !_self.IsSelfTurn))
            return;
        CurrentFieldAdvantage = CalcFieldAdvantage();
    }

    /// <summary>
    /// How far ahead the AI's board is: the attack and life of its cards in play and its class's
    /// life, minus the opponent's.
    /// </summary>
    public float CalcFieldAdvantage()
    {
        System.Func<BattlePlayerBase, float> score = p => p.InPlayCards.Sum(c => c.Atk + c.Life) + p.Class.Life;
        return score(_self) - score(_opponent);
    }

    public int ActionCount { get; private set; }

    public void InitOnGame(BattlePlayerBase self, BattlePlayerBase opponent)
    {
        _self = self;
        _opponent = opponent;
        _isStopped = false;
        _self.SelectTargetsFunc = (skill, candidates, count) =>
        {
            var targets = ChooseSkillTargets(skill, candidates, count);
            OnFinishOprTargetSelect();
            return targets;
        };
    }

    public void StopEnemyAI()
    {
        _isStopped = true;
    }

    /// <summary>
    /// Plays the AI side's whole turn and ends it (unless the battle ended first).
    /// </summary>
    public void ExecuteEnemyAI(bool isResume)
    {
        _isStopped = false;
        var mgr = _self.BattleMgr;
        if (mgr.IsBattleEnd || !_self.IsSelfTurn)
            return;
        IsAIExecution = true;
        IsRunWeakLogic = true;
        StartWeakLogicTimer();
        int actions = 0;
        while (!_isStopped && !mgr.IsBattleEnd && actions++ < MAX_ACTIONS_PER_TURN)
        {
            if (!DoNextAction(mgr))
                break;
            ActionCount++;
        }
        IsAIExecution = false;
        IsRunWeakLogic = false;
        if (!mgr.IsBattleEnd && _self.IsSelfTurn)
        {
            OnBeforeTurnEnd();
            RegistActionOperationQueue(() => mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.TurnEndOperation(_self.IsPlayer)));
            ExecuteActionOperationQueue();
        }
    }

    /// <summary>
    /// Does one action; false when there is nothing more to do this turn.
    /// </summary>
    public bool DoNextAction(BattleManagerBase mgr)
    {
        var play = _self.HandCardList.Where(c => _self.CanPlay(c))
            .OrderByDescending(c => c.Cost).ThenByDescending(c => c.IsUnit).FirstOrDefault();
        if (play != null)
        {
            RegistActionOperationQueue(() => mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(play, _self.IsPlayer)));
            ExecuteActionOperationQueue();
            return true;
        }

        var evolve = _self.InPlayCards.Where(c => _self.CanEvolve(c))
            .OrderByDescending(c => c.CanAttack()).ThenByDescending(c => c.Atk).FirstOrDefault();
        if (evolve != null)
        {
            RegistActionOperationQueue(() => mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.EvolutionCard(evolve, _self.IsPlayer)));
            ExecuteActionOperationQueue();
            return true;
        }

        foreach (var attacker in _self.InPlayCards.Where(c => c.CanAttack()).OrderByDescending(c => c.Atk).ToList())
        {
            var target = ChooseAttackTarget(attacker);
            if (target != null)
            {
                RegistActionOperationQueue(() => mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.Attack(attacker, target, _self.IsPlayer)));
                ExecuteActionOperationQueue();
                OnFinishOprAttack();
                return true;
            }
        }
        return false;
    }

    private BattleCardBase ChooseAttackTarget(BattleCardBase attacker)
    {
        var targets = _opponent.ClassAndInPlayCardList.Where(t => attacker.CanAttackTo(t)).ToList();
        if (targets.Count == 0)
            return null;
        var enemyClass = targets.FirstOrDefault(t => t.IsClass);
        int totalAtk = _self.InPlayCards.Where(c => c.CanAttack() && c.CanAttackTo(_opponent.Class)).Sum(c => c.Atk);
        if (enemyClass != null && totalAtk >= enemyClass.Life)
            return enemyClass;
        var followers = targets.Where(t => t.IsUnit).ToList();
        var goodTrade = followers.Where(t => KillsTarget(attacker, t) && t.Atk < attacker.Life)
            .OrderByDescending(t => t.Atk).ThenByDescending(t => t.Cost).FirstOrDefault();
        if (goodTrade != null)
            return goodTrade;
        if (enemyClass != null)
            return enemyClass;
        // Only ward followers (or rush into followers) are left: take the best one down.
        return followers.OrderByDescending(t => KillsTarget(attacker, t)).ThenBy(t => t.Life).First();
    }

    private static bool KillsTarget(BattleCardBase attacker, BattleCardBase target)
    {
        return attacker.Atk >= target.Life || attacker.SkillApplyInformation.IsKiller;
    }

    /// <summary>
    /// The AI's pick of skill targets: the opponent's strongest cards first, then its own
    /// weakest.
    /// </summary>
    public static List<BattleCardBase> ChooseSkillTargets(SkillBase skill, List<BattleCardBase> candidates, int count)
    {
        var owner = skill.SkillPrm.selfBattlePlayer;
        return candidates
            .OrderBy(c => c.IsPlayer == owner.IsPlayer ? 1 : 0)
            .ThenByDescending(c => c.IsPlayer == owner.IsPlayer ? -c.Atk : c.Atk)
            .ThenBy(c => c.IsClass ? 1 : 0)
            .Take(count)
            .ToList();
    }
}
