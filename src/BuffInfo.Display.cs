/// <summary>
/// The card a buff is shown as coming from.
/// </summary>
public partial class BuffInfo
{
    /// <summary>
    /// The card the buff came from as the player saw it: for a skill another skill attached, the
    /// card of the attaching skill; for a card that changed hands, its previous owner.
    /// </summary>
    public BattleCardBase GetDisplayCard()
    {
        if (SkillFrom != null && SkillFrom.GetAttachSkill != null && !SkillFrom.HasIndividualId)
            return SkillFrom.GetAttachSkill.SkillPrm.ownerCard;
        return PreviousOwner ?? OwnerCard;
    }
}
