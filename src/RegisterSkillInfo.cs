using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// What a network battle reads of a skill's master data texts: the zones its targets come from,
/// how many are picked, and the quantities its condition and option read.
/// </summary>
public static class RegisterSkillText
{
    public static string Target(SkillBase skill)
    {
        var info = skill != null && skill.SkillPrm != null ? skill.SkillPrm.buildInfo : null;
        return info != null ? info._target ?? string.Empty : string.Empty;
    }

    public static string Condition(SkillBase skill)
    {
        var info = skill != null && skill.SkillPrm != null ? skill.SkillPrm.buildInfo : null;
        return info != null ? info._condition ?? string.Empty : string.Empty;
    }

    public static string Option(SkillBase skill)
    {
        var info = skill != null && skill.SkillPrm != null ? skill.SkillPrm.buildInfo : null;
        return info != null ? info._option ?? string.Empty : string.Empty;
    }

    /// <summary>The zones named by "target=" (several split by '|').</summary>
    public static string[] TargetZones(SkillBase skill)
    {
        return SkillCreator.ParseContentInfos(Target(skill)).Where(c => c.Key == "target").SelectMany(c => c.Value.Split('|')).ToArray();
    }

    /// <summary>Whether a quantity path ("{op.hand.unit.cost}") reads a hidden zone of the given side.</summary>
    public static bool ReadsHiddenZone(string text, string side, bool countIsPrivate)
    {
        foreach (Match m in Regex.Matches(text ?? string.Empty, @"\{([^{}]*)\}"))
        {
            var parts = m.Groups[1].Value.Split('.').Select(p => p.Trim()).ToArray();
            if (parts.Length < 2 || (side != null && parts[0] != side))
                continue;
            if ((parts[1] == "hand" || parts[1] == "deck") && (countIsPrivate || parts[parts.Length - 1] != "count"))
                return true;
        }
        return false;
    }
}

/// <summary>
/// Which skills of a network battle the server must validate: those that look into the hand
/// or the deck, which the other side cannot see.
/// </summary>
public static class RegisterValidate
{
    public static bool IsValidateCard(SkillBase skill)
    {
        return RegisterSkillText.TargetZones(skill).Any(z => z.Contains("hand") || z.Contains("deck"))
            || RegisterSkillText.ReadsHiddenZone(RegisterSkillText.Condition(skill), null, false);
    }

    /// <summary>The skill shows the owner's hand card (an open-card preprocess).</summary>
    public static bool IsOpenMyHandSkill(SkillBase skill)
    {
        return skill.PreprocessList.Any(p => p is SkillPreprocessOpenCard);
    }

    /// <summary>The cards the skill moves are shown to the opponent ("is_open=true").</summary>
    public static bool IsSendOpenMyCardsSkill(SkillBase skill)
    {
        return skill.OptionValue.GetOption(SkillFilterCreator.ContentKeyword.is_open, SkillBase.OPTION_FALSE) == SkillBase.OPTION_TRUE;
    }
}

/// <summary>
/// Which skills pick their targets from a zone the other side cannot see, so that the picks
/// come from the server.
/// </summary>
public static class RegisterFilter
{
    private static bool FromZone(SkillBase skill, string zone)
    {
        return RegisterSkillText.TargetZones(skill).Any(z => z.Contains(zone));
    }

    private static bool PicksAll(SkillBase skill)
    {
        return skill.SelectCount == 0 && skill.RandomCount == 0;
    }

    public static bool IsFilterCard(SkillBase skill)
    {
        return FromZone(skill, "hand") || FromZone(skill, "deck");
    }

    public static bool IsHandAllSelect(SkillBase skill)
    {
        return FromZone(skill, "hand") && PicksAll(skill);
    }

    public static bool IsDeckAllSelect(SkillBase skill)
    {
        return FromZone(skill, "deck") && PicksAll(skill);
    }

    /// <summary>A random pick from a hidden zone: the server decides it.</summary>
    public static bool IsFilterCardUnapproved(SkillBase skill)
    {
        return IsFilterCard(skill) && skill.RandomCount > 0;
    }

    public static bool IsSkillUpdateDeckCard(SkillBase skill)
    {
        return skill is Skill_update_deck;
    }
}

/// <summary>
/// Whether a skill's condition can be checked on this side of a network battle, or reads what
/// only the server knows.
/// </summary>
public static class RegisterSkillConditionCheck
{
    /// <summary>
    /// The condition can be checked here: it reads no hidden zone of the opponent (of either side
    /// when the owner's zones are hidden too).
    /// </summary>
    public static bool IsSkillConditionCheck(SkillBase skill, bool isOwnZonesVisible, bool isEvolve)
    {
        var condition = RegisterSkillText.Condition(skill);
        if (RegisterSkillText.ReadsHiddenZone(condition, "op", true))
            return false;
        return isOwnZonesVisible || !RegisterSkillText.ReadsHiddenZone(condition, "me", true);
    }

    /// <summary>The condition reads the card the player picked.</summary>
    public static bool IsSelectedCardSkillConditionCheck(SkillBase skill)
    {
        var condition = RegisterSkillText.Condition(skill);
        return condition.Contains("selected_card") || condition.Contains("chosen_card");
    }

    /// <summary>
    /// The condition (and, if asked, the option) reads a hidden quantity of the hand or deck.
    /// </summary>
    public static bool DoesSkillUsePrivateCount(SkillBase skill, bool isCheckCondition, bool isCheckOption)
    {
        return (isCheckCondition && RegisterSkillText.ReadsHiddenZone(RegisterSkillText.Condition(skill), null, false))
            || (isCheckOption && RegisterSkillText.ReadsHiddenZone(RegisterSkillText.Option(skill), null, false));
    }

    /// <summary>The skill reads how many cards skills added to the deck during the game.</summary>
    public static bool IsGameAddDeckCardsNumInvestigationSkill(SkillBase skill)
    {
        return (RegisterSkillText.Condition(skill) + "&" + RegisterSkillText.Option(skill)).Contains("game_add_deck");
    }
}

/// <summary>
/// A skill whose result waits for the server's approval in a network battle.
/// </summary>
public class RegisterUnapproved
{
    public SkillBase Skill { get; private set; }

    public RegisterUnapproved(SkillBase skill)
    {
        Skill = skill;
    }
}
