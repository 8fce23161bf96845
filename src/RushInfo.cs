/// <summary>
/// One grant of rush: the card that gave it and the number that stops the same skill granting it
/// twice.
/// </summary>
public class RushInfo
{
    public BattleCardBase OwnerCard { get; private set; }

    public string DuplicateBanSkillNum { get; private set; }

    public RushInfo(BattleCardBase ownerCard, string duplicateBanSkillNum)
    {
        OwnerCard = ownerCard;
        DuplicateBanSkillNum = duplicateBanSkillNum ?? string.Empty;
    }
}
