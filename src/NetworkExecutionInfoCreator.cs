/// <summary>
/// How a skill of a network battle is to be run, set when the card is set up: whether the other
/// end has to approve it first, which selections are taken whole, and which checks are left to
/// the other end. Kept on the skill (SkillBase._executionInfoCreator).
/// </summary>
public class NetworkExecutionInfoCreator
{
    public bool IsUnapproved { get; private set; }
    public bool IsHandAllSelect { get; private set; }
    public bool IsDeckAllSelect { get; private set; }
    public bool IsUseUListOnlySelfTurn { get; private set; }
    public bool IsNotCheckBurialRiteCondition { get; private set; }
    public bool IsValidateCard { get; private set; }
    public bool IsReplaceSkillOption { get; private set; }
    public bool IsNotPlayBurialRite { get; private set; }
    public bool IsApplySelectFilter { get; private set; }
    public bool IsRegisterLot { get; private set; }

    /// <summary>The creator kept on the skill; made and kept on first use.</summary>
    public static NetworkExecutionInfoCreator Of(SkillBase skill)
    {
        var creator = skill._executionInfoCreator as NetworkExecutionInfoCreator;
        if (creator == null)
        {
            creator = new NetworkExecutionInfoCreator();
            skill._executionInfoCreator = creator;
        }
        return creator;
    }

    public void SetUnapproved() { IsUnapproved = true; }
    public void SetHandAllSelect() { IsHandAllSelect = true; }
    public void SetDeckAllSelect() { IsDeckAllSelect = true; }
    public void SetUseUListOnlySelfTurn() { IsUseUListOnlySelfTurn = true; }
    public void SetNotCheckBuriaRiteCondition(bool flag) { IsNotCheckBurialRiteCondition = flag; }
    public void SetValidateCard(bool flag) { IsValidateCard = flag; }
    public void SetReplaceSkillOption(bool flag) { IsReplaceSkillOption = flag; }
    public void SetNotPlayBurialRite(bool flag) { IsNotPlayBurialRite = flag; }
    public void SetApplySelectFilter(bool flag) { IsApplySelectFilter = flag; }
    public void SetRegisterLot(bool flag) { IsRegisterLot = flag; }
}
