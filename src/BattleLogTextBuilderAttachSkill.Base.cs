using Wizard.Battle.UI;

/// <summary>
/// Builds the text of a skill that another skill attached to a card, for the battle log line and
/// the buff details. Create picks the builder for the attached skill's kind.
/// </summary>
public abstract class BattleLogTextBuilderAttachSkill
{
    public abstract string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow);

    /// <summary>
    /// The builder for the attached skill's kind (its master data name); null for a kind the log
    /// writes no text of its own for.
    /// </summary>
    public static BattleLogTextBuilderAttachSkill Create(SkillBase attachedSkill)
    {
        switch (attachedSkill.SkillName)
        {
            case "shield": return new BattleLogTextBuilderAttachShield();
            case "transform": return new BattleLogTextBuilderAttachMetamorphose();
            case "evolve_to_other": return new BattleLogTextBuilderAttachEvolve();
            default: return null;
        }
    }

    /// <summary>
    /// How long the attached skill lasts: while the card whose skill attached it stays in play
    /// (leaving play stops that card's skills, which takes the attached ones away). A skill given
    /// by a spell or a leader, or a card's own skill, lasts for good: no text. The buff details
    /// write it short.
    /// </summary>
    public static string _GetSkillPeriod(SkillBase skill, bool isBuffText)
    {
        var giver = skill.GetAttachSkill != null ? skill.GetAttachSkill.SkillPrm.ownerCard : null;
        if (giver == null || giver.IsClass || !giver.IsInplay)
        {
            return string.Empty;
        }
        return Wizard.SystemText.Get(isBuffText ? "BattleLog_PeriodInPlayShort" : "BattleLog_PeriodInPlay", BattleLogUtility.GetCardName(giver));
    }
}
