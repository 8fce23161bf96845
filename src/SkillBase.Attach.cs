using System.Collections.Generic;

/// <summary>
/// What the screens, the replay and the network battle read of a skill beyond its activation:
/// the skill that attached it, its preprocessors, its timings as flags and the parameter
/// modifiers its lasting effect put on each card.
/// </summary>
public abstract partial class SkillBase
{
    public partial class BuffInfoContainer
    {
        /// <summary>The attack change this effect put on the target (null for none).</summary>
        public ICardOffenseModifier OffenseModifier;

        /// <summary>The life change this effect put on the target (null for none).</summary>
        public ICardLifeModifier LifeModifier;

        /// <summary>The cost change this effect put on the target (null for none).</summary>
        public ICardCostModifier CostModifier;
    }

    private List<SkillPreprocessBase> _preprocessList;

    /// <summary>
    /// The steps taken before the targets are picked, from the skill's texts.
    /// </summary>
    public List<SkillPreprocessBase> PreprocessList
    {
        get
        {
            if (_preprocessList == null)
                _preprocessList = SkillPreprocessBase.Create(this);
            return _preprocessList;
        }
    }

    /// <summary>The skill that attached this one to its card (null for the card's own skills).</summary>
    public SkillBase GetAttachSkill { get; set; }

    /// <summary>The number a network battle gave the skill when it published it (0: not published).</summary>
    public int PublishedActiveSkillCount { get; set; }

    /// <summary>Set when the attached skill was given an id of its own, apart from the attaching card's.</summary>
    public bool HasIndividualId { get; set; }

    /// <summary>The skill was attached to its card by another skill.</summary>
    public bool IsAttachedSkill
    {
        get { return GetAttachSkill != null; }
    }

    /// <summary>Non-zero for a skill that activates when its card evolves.</summary>
    public uint OnWhenEvolveStart
    {
        get { return IsWhenEvolveSkill ? 1u : 0u; }
    }

    /// <summary>Non-zero for a skill that activates when its card fuses and changes into another.</summary>
    public uint OnWhenFusionMetamorphose
    {
        get { return Timing == "when_fusion_metamorphose" ? 1u : 0u; }
    }

    /// <summary>The number of cards the player picks for the skill.</summary>
    public int GetSkillSelectCount()
    {
        return SelectCount;
    }

    /// <summary>
    /// Whether the skill's condition holds without a chosen card (before the player picks one).
    /// </summary>
    public bool CheckConditionWithoutChosenCard(BattlePlayerReadOnlyInfoPair pair, SkillConditionCheckerOption option, bool isPrePlay = false)
    {
        if (ConditionFilter == null)
            return true;
        var readOnlyPair = pair ?? GetReadOnlyPair();
        var replace = new SkillOptionValue("");
        replace.SetupFilterVariable(readOnlyPair, SkillPrm.ownerCard, isPrePlay, this, option);
        return isPrePlay
            ? ConditionFilter.FilteringPrePlay(readOnlyPair, SkillPrm.ownerCard, option, replace)
            : ConditionFilter.Filtering(readOnlyPair, SkillPrm.ownerCard, option, replace);
    }
}

public abstract partial class SkillBase
{
    /// <summary>
    /// What a network battle builds of the skill's execution (the picks the server makes);
    /// set by the network battle when it sets the card up, null elsewhere.
    /// </summary>
    public object _executionInfoCreator;
}

public abstract partial class SkillBase
{
    private List<ISkillCardFilter> _applyCardFilterList;

    /// <summary>
    /// The filters of the target text that narrow the picked cards by kind and clan.
    /// </summary>
    public List<ISkillCardFilter> ApplyCardFilterList
    {
        get
        {
            if (_applyCardFilterList == null)
            {
                _applyCardFilterList = new List<ISkillCardFilter>();
                var target = SkillPrm != null && SkillPrm.buildInfo != null ? SkillPrm.buildInfo._target : string.Empty;
                foreach (var info in SkillCreator.ParseContentInfos(target))
                {
                    if (info.Key == "card_type" && info.Value == "all")
                        _applyCardFilterList.Add(new SkillAllCardFilter());
                    else if (info.Key == "clan")
                        _applyCardFilterList.Add(SkillClanFilter.Create(info, SkillPrm.ownerCard));
                }
            }
            return _applyCardFilterList;
        }
    }
}
