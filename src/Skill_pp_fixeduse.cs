using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Accelerate and crystallize: the card may be played for a fixed cost ("fixeduse_pp") as another
/// card, as a spell (timing "when_accelerate") or as an amulet (timing "when_crystallize"),
/// while the skill's condition holds. The card's playing does the rest; the skill marks itself
/// used.
/// </summary>
public class Skill_pp_fixeduse : SkillBase
{
    public const string TIMING_WHEN_ACCELERATE = "when_accelerate";
    public const string TIMING_WHEN_CRYSTALLIZE = "when_crystallize";

    /// <summary>
    /// The skill's condition split into the comparisons of quantities and the other checkers.
    /// </summary>
    public class ConditionFilters
    {
        public List<SkillVariableComareFilter> VariableCompareFilter { get; private set; }

        public List<ISkillConditionChecker> ConditionCheckerFilterList { get; private set; }

        public ConditionFilters(List<SkillVariableComareFilter> compares, List<ISkillConditionChecker> checkers)
        {
            VariableCompareFilter = compares;
            ConditionCheckerFilterList = checkers;
        }
    }

    public int _fixedUsePP;

    public Skill_pp_fixeduse(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
        _fixedUsePP = OptionValue.GetInt("fixeduse_pp", 0);
    }

    public uint OnWhenAccelerate
    {
        get { return Timing == TIMING_WHEN_ACCELERATE ? 1u : 0u; }
    }

    public uint OnWhenCrystallize
    {
        get { return Timing == TIMING_WHEN_CRYSTALLIZE ? 1u : 0u; }
    }

    /// <summary>
    /// The condition's pieces; the option value is set up with the battle as it is now, so the
    /// comparisons can be worked out with it.
    /// </summary>
    public ConditionFilters ConditionFilterCollection
    {
        get
        {
            OptionValue.SetupFilterVariable(GetReadOnlyPair(), SkillPrm.ownerCard, false, this, new SkillConditionCheckerOption());
            var pieces = SkillPrm.buildInfo != null ? SkillPrm.buildInfo._parsedConditionNew : new List<string>();
            var compares = pieces.Select(SkillVariableComareFilter.Create).Where(f => f != null).ToList();
            var checkers = ConditionFilter != null ? ConditionFilter.Checkers.ToList() : new List<ISkillConditionChecker>();
            return new ConditionFilters(compares, checkers);
        }
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        IsActivity = true;
        IsInvoked = true;
        return NullVfxWithLoading.GetInstance();
    }
}
