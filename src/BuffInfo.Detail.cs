using System.Collections.Generic;

/// <summary>
/// What the card detail and the replay tell apart about a buff: the kind of effect that made it,
/// the boss-rush special skill it stands for, the branch of the skill text it shows, and for a
/// copied skill whether it was an evolve skill and the values its text was written with.
/// </summary>
public partial class BuffInfo
{
    /// <summary>Kept from a card sent to the cemetery by a burial rite.</summary>
    public bool IsSaveBurialRiteSkill { get; set; }

    /// <summary>Given by a card that got on this one.</summary>
    public bool IsGetonSkill { get; set; }

    /// <summary>A token draw the skill reserved for later.</summary>
    public bool IsReserveTokenDrawSkill { get; set; }

    /// <summary>Not listed in the class's log (hidden leader effects).</summary>
    public bool IsHiddenClassLogSkill { get; set; }

    /// <summary>The boss-rush special skill this buff of the leader stands for (null for others).</summary>
    public Wizard.BossRushSpecialSkill SpecialSkillInfo { get; set; }

    /// <summary>The branch of the source skill's text the detail shows (empty for the whole text).</summary>
    public string DivergenceId { get; set; } = string.Empty;

    /// <summary>The copied skill was an evolve skill of its card.</summary>
    public bool IsCopiedEvolutionSkill { get; set; }

    /// <summary>The values the copied skill's text (and evolve text) were last written with.</summary>
    public List<int> CopiedSkillDescriptionValueList { get; set; } = new List<int>();

    public List<int> CopiedEvoSkillDescriptionValueList { get; set; } = new List<int>();
}
