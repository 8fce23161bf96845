using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The other side's operations with its cards in play, reflected on this battle: evolves (with
/// the targets and options picked) and attacks.
/// </summary>
public class InPlayCardReflection : NetworkCardReflectionBase
{
    public InPlayCardReflection(BattleManagerBase battleMgr, OperateMgr operateMgr)
        : base(battleMgr, operateMgr)
    {
    }

    /// <summary>The evolve of the card with the targets and options picked.</summary>
    protected virtual VfxBase CreateEvolveVfx(BattleCardBase evolvedCard, List<BattleCardBase> targetCards, bool isPlayer, List<int> choiceId, bool isChoice)
    {
        return _operateMgr.EvolutionCard(evolvedCard, isPlayer, targetCards, choiceId);
    }

    /// <summary>The attacker and its target are paired: the attack is done.</summary>
    protected virtual void RegisterPairToAttackSelectControl(BattleCardBase attackCard, BattleCardBase targetCard)
    {
        _battleMgr.VfxMgr.RegisterSequentialVfx(_operateMgr.Attack(attackCard, targetCard, attackCard.IsPlayer));
    }

    protected override VfxBase CreateAfterSelectVfx(BattleCardBase actingCard, List<int> selectedChoiceCardIds, bool isPlayer, bool isChoiceBrave)
    {
        return CreateEvolveVfx(actingCard, _selectedCards, isPlayer, selectedChoiceCardIds, selectedChoiceCardIds != null && selectedChoiceCardIds.Count > 0);
    }
}
