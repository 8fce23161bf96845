using System.Collections.Generic;

/// <summary>
/// The skills the card repeats at their timings (read by the card cache's skill hash).
/// </summary>
public partial class SkillApplyInformation
{
    public List<Wizard.RepeatSkillInfo> RepeatSkillTimingList { get; } = new List<Wizard.RepeatSkillInfo>();
}
