/// <summary>
/// One effect a skill put on a card: which skill and card it came from, the card it sits on,
/// and the attack and life it adds (0 for effects that grant an ability only). Removing it from
/// the card takes the change away again.
/// </summary>
public partial class BuffInfo
{
    public SkillBase SkillFrom { get; private set; }

    public BattleCardBase OwnerCard { get; private set; }

    public BattleCardBase TargetCard { get; private set; }

    public BattleCardBase PreviousOwner { get; set; }

    public int Atk { get; private set; }

    public int Life { get; private set; }

    public bool IsPlayer { get { return OwnerCard != null && OwnerCard.IsPlayer; } }

    public int CardIDFrom { get { return OwnerCard != null ? OwnerCard.BaseParameter.CardId : 0; } }

    public int BaseCardIDFrom { get { return OwnerCard != null ? OwnerCard.BaseParameter.BaseCardId : 0; } }

    public bool IsEvolutionSkill { get { return SkillFrom != null && SkillFrom.SkillPrm.isEvolveSkill; } }

    public bool IsCopied { get; set; }

    public BuffInfo(SkillBase skillFrom, BattleCardBase ownerCard, BattleCardBase targetCard, int atk = 0, int life = 0)
    {
        SkillFrom = skillFrom;
        OwnerCard = ownerCard;
        TargetCard = targetCard;
        Atk = atk;
        Life = life;
    }
}
