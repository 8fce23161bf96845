using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Playback state of a replay: which card is acting and what it is picking, and the skill effect
/// groups being built while a recorded skill runs.
/// </summary>
public partial class NewReplayBattleMgr
{
    /// <summary>The card whose target, choice or fusion pick is being shown.</summary>
    public BattleCardBase ActCard { get; set; }

    /// <summary>True when the pick being shown belongs to an evolution rather than a play.</summary>
    public bool IsEvolve { get; set; }

    /// <summary>Set while a skill target pick is shown.</summary>
    public bool IsSelecting { get; set; }

    /// <summary>Set while a choice pick is shown.</summary>
    public bool IsChoiceSelecting { get; set; }

    /// <summary>Set while a fusion ingredient pick is shown.</summary>
    public bool IsFusionSelecting { get; set; }

    /// <summary>
    /// Set from a recorded skill's effect start until the outermost one ends; meanwhile the steps'
    /// effects go into the group on top of SkillVfxStack instead of the main queue.
    /// </summary>
    public bool IsDuringSkillProcess { get; set; }

    /// <summary>The effect groups of the recorded skills now running, innermost on top.</summary>
    public Stack<VfxWithLoadingSequential> SkillVfxStack { get; } = new Stack<VfxWithLoadingSequential>();

    /// <summary>True while any pick (target, choice or fusion) is being shown.</summary>
    public bool IsAnySelecting
    {
        get { return IsSelecting || IsChoiceSelecting || IsFusionSelecting; }
    }
}
