using Wizard.Battle.Card;

/// <summary>
/// Builds the skills of a card of the AI's simulation (IVirtualBattleCard) as SkillCreator does; a
/// skill that picks its targets at random marks the card (UsedRandomSkill), since the simulation
/// cannot foresee what it does.
/// </summary>
public class SimulateSkillCreator : SkillCreator
{
    private readonly BattleCardBase _simulatedCard;

    public SimulateSkillCreator(BattleCardBase ownerCard, BattlePlayerBase self, BattlePlayerBase opponent, object resourceMgr)
        : base(ownerCard, self, opponent, resourceMgr)
    {
        _simulatedCard = ownerCard;
    }

    public override SkillBase Create(CardBasePrm.SkillData data, bool isEvolveSkill = false)
    {
        var skill = base.Create(data, isEvolveSkill);
        var virtualCard = _simulatedCard as IVirtualBattleCard;
        if (virtualCard != null && skill.RandomCount > 0)
        {
            virtualCard.UsedRandomSkill = true;
        }
        return skill;
    }
}
