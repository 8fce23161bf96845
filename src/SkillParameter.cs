
/// <summary>
/// Who a skill belongs to: its card, that card's player and the opponent, the resource manager
/// for its effects, and the master data it was built from.
/// </summary>
public class SkillParameter
{
    public BattleCardBase ownerCard;
    public BattlePlayerBase selfBattlePlayer;
    public BattlePlayerBase opponentBattlePlayer;
    public Wizard.Battle.Resource.IBattleResourceMgr resourceMgr;
    public SkillCreator.SkillBuildInfo buildInfo;

    /// <summary>
    /// Set for the skills the card gets when it evolves.
    /// </summary>
    public bool isEvolveSkill;
}
