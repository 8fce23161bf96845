using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The skills of one card, in the order the master data gives them, with the lookups that
/// activate them at special moments (a granted ability, a special loss) and the option values
/// worked out from the battle.
/// </summary>
public partial class SkillCollectionBase : IEnumerable<SkillBase>
{
    /// <summary>
    /// What a fanfare did when the card was played (for records).
    /// </summary>
    public enum WhenPlayEffectType
    {
        None,
        Invoked,
        NotInvoked,
    }

    public const string TIMING_WHEN_ATTACH = "when_attach";
    public const string TIMING_WHEN_SPECIAL_LOSE = "when_special_lose";

    private readonly List<SkillBase> _skills = new List<SkillBase>();

    public void Add(SkillBase skill)
    {
        _skills.Add(skill);
    }

    public bool Remove(SkillBase skill)
    {
        return _skills.Remove(skill);
    }

    public void Clear()
    {
        _skills.Clear();
    }

    public int IndexOf(SkillBase skill)
    {
        return _skills.IndexOf(skill);
    }

    public IEnumerator<SkillBase> GetEnumerator()
    {
        return _skills.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Whether one of the skills turns the card into a chosen card.
    /// </summary>
    public bool HaveChoiceTransformSkill()
    {
        return _skills.Any(s => s.IsChoiceType);
    }

    /// <summary>
    /// Whether every fanfare that lets the player pick targets has something to pick.
    /// </summary>
    public bool CheckWhenPlaySelectTargetSkillCondition
    {
        get
        {
            return _skills.Where(s => s.Timing == SkillTiming.WHEN_PLAY && s.SelectCount > 0)
                .All(s => s.GetSelectableCards((BattlePlayerPair)null, new SkillConditionCheckerOption()).Any());
        }
    }

    /// <summary>
    /// The activations of the card's "when_attach" skills after a skill gave the card an ability;
    /// the given cards are their targets.
    /// </summary>
    public List<SkillProcessor.Activation> CreateWhenAttachAbilityInfo(SkillProcessor skillProcessor, BattlePlayerPair pair, SkillBase attachSkill, List<BattleCardBase> targets)
    {
        return _skills.Where(s => s.Timing == TIMING_WHEN_ATTACH)
            .Select(s => new SkillProcessor.Activation(s, new SkillConditionCheckerOption(), targets))
            .ToList();
    }

    /// <summary>
    /// The activations of the class's "when_special_lose" skills, which replace a special loss;
    /// null when the class has none whose condition holds.
    /// </summary>
    public List<SkillProcessor.Activation> CreateWhenSpecialLose(SkillProcessor skillProcessor, BattlePlayerReadOnlyInfoPair pair)
    {
        var list = _skills.Where(s => s.Timing == TIMING_WHEN_SPECIAL_LOSE && s.CheckCondition(new SkillConditionCheckerOption()))
            .Select(s => new SkillProcessor.Activation(s, new SkillConditionCheckerOption(), null))
            .ToList();
        return list.Count > 0 ? list : null;
    }

    /// <summary>
    /// Gives an option value the battle its brace quantities are read from.
    /// </summary>
    public static void SetupOptionValue(SkillOptionValue value, BattlePlayerReadOnlyInfoPair pair, BattleCardBase card,
        SkillBase skill = null, SkillConditionCheckerOption option = null, bool isPrePlay = false)
    {
        value.SetupFilterVariable(pair, card, isPrePlay, skill, option);
    }

    public static void SetupOptionValue(SkillOptionValue value, BattlePlayerPair pair, BattleCardBase card,
        SkillBase skill = null, SkillConditionCheckerOption option = null, bool isPrePlay = false)
    {
        value.SetupFilterVariable(pair.ToReadOnly(), card, isPrePlay, skill, option);
    }
}
