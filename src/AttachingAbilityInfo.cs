/*
 * Pairs a skill with the cards it targets; the constructor stores both as passed in, and private
 * setters keep them fixed afterward.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle;

public class AttachingAbilityInfo
{
    /// <summary>
    /// スキル
    /// </summary>
    public SkillBase Skill { get; private set; }

    /// <summary>
    /// スキルの対象
    /// </summary>
    public List<IReadOnlyBattleCardInfo> TargetCards { get; private set; }

    public AttachingAbilityInfo(SkillBase skill, List<IReadOnlyBattleCardInfo> targetCards)
    {
        this.Skill = skill;
        this.TargetCards = targetCards;
    }
}
