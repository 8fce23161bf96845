using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The computer opponent of a solo battle. In its turn it plays the most expensive cards it can
/// afford, evolves its strongest follower when it may, then attacks: ward followers first,
/// the class when the attack finishes it or nothing can be traded well, else the follower it
/// can destroy while surviving (or the biggest it can destroy at all). It ends its turn when
/// nothing more can be done, through the same operations the player uses.
/// </summary>
public class EnemyAI
{
    private const int MAX_ACTIONS_PER_TURN = 64;

    private BattlePlayerBase _self;
    private BattlePlayerBase _opponent;
    private bool _isStopped;

    public BattlePlayerBase Self { get { return _self; } }

    public int ActionCount { get; private set; }

    public void InitOnGame(BattlePlayerBase self, BattlePlayerBase opponent)
    {
        _self = self;
        _opponent = opponent;
        _isStopped = false;
        _self.SelectTargetsFunc = ChooseSkillTargets;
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
        int actions = 0;
        while (!_isStopped && !mgr.IsBattleEnd && actions++ < MAX_ACTIONS_PER_TURN)
        {
            if (!DoNextAction(mgr))
                break;
            ActionCount++;
        }
        if (!mgr.IsBattleEnd && _self.IsSelfTurn)
            mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.TurnEndOperation(_self.IsPlayer));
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
            mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(play, _self.IsPlayer));
            return true;
        }

        var evolve = _self.InPlayCards.Where(c => _self.CanEvolve(c))
            .OrderByDescending(c => c.CanAttack()).ThenByDescending(c => c.Atk).FirstOrDefault();
        if (evolve != null)
        {
            mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.EvolutionCard(evolve, _self.IsPlayer));
            return true;
        }

        foreach (var attacker in _self.InPlayCards.Where(c => c.CanAttack()).OrderByDescending(c => c.Atk).ToList())
        {
            var target = ChooseAttackTarget(attacker);
            if (target != null)
            {
                mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.Attack(attacker, target, _self.IsPlayer));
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
