using System.Collections.Generic;
using System.Linq;

public partial class EnemyAI
{
    /// <summary>
    /// Carries out an operation the AI chose with its targets picked: a fusion takes in the
    /// targets, a play or an evolve gives them to its skills, an attack hits the first.
    /// </summary>
    public void OprTargetSelect(BattleCardBase actor, List<BattleCardBase> selectedTargets, Wizard.AIOperationType type)
    {
        var mgr = _self.BattleMgr;
        var targets = selectedTargets ?? new List<BattleCardBase>();
        switch (type)
        {
            case Wizard.AIOperationType.FUSION:
                RegistActionOperationQueue(() => mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.FusionCard(actor, _self.IsPlayer, targets)));
                break;
            case Wizard.AIOperationType.PLAY:
                RegistActionOperationQueue(() => mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(actor, _self.IsPlayer, targets)));
                break;
            case Wizard.AIOperationType.EVOLVE:
                RegistActionOperationQueue(() => mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.EvolutionCard(actor, _self.IsPlayer, targets)));
                break;
            case Wizard.AIOperationType.ATTACK:
                if (targets.Count > 0)
                    RegistActionOperationQueue(() => mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.Attack(actor, targets.First(), _self.IsPlayer)));
                break;
            default:
                return;
        }
        ExecuteActionOperationQueue();
        OnFinishOprTargetSelect();
    }
}
