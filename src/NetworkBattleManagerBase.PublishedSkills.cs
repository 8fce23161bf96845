using System.Collections.Generic;

/// <summary>
/// The skills the battle attached to cards, numbered in the order they were attached. Both ends
/// attach in the same order, so the opponent names an attached skill by its number (a card's
/// AttachTarget in the received data).
/// </summary>
public partial class NetworkBattleManagerBase
{
    private readonly List<SkillBase> _publishedSkillList = new List<SkillBase>();

    public List<SkillBase> PublishedSkillList { get { return _publishedSkillList; } }

    /// <summary>Numbers the skill (from 1) and lists it.</summary>
    public void PublishSkill(SkillBase skill)
    {
        _publishedSkillList.Add(skill);
        skill.PublishedActiveSkillCount = _publishedSkillList.Count;
    }
}
