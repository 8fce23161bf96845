using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A step a skill takes before its targets are picked, named in the skill's master data
/// (a burial rite, a necromancy, showing the card from the hand). Built by SkillBase from its
/// texts.
/// </summary>
public abstract class SkillPreprocessBase
{
    public SkillBase Skill { get; private set; }

    protected SkillPreprocessBase(SkillBase skill)
    {
        Skill = skill;
    }

    /// <summary>
    /// The preprocessors the skill's condition, target and option texts name.
    /// </summary>
    public static List<SkillPreprocessBase> Create(SkillBase skill)
    {
        var list = new List<SkillPreprocessBase>();
        var info = skill.SkillPrm != null ? skill.SkillPrm.buildInfo : null;
        if (info == null)
            return list;
        var text = (info._condition ?? "") + "|" + (info._target ?? "") + "|" + (info._option ?? "");
        if (text.Contains("burial_rite"))
            list.Add(new SkillPreprocessBurialRite(skill));
        if (text.Contains("necromance"))
            list.Add(new SkillPreprocessNecromance(skill));
        if (text.Contains("open_card"))
            list.Add(new SkillPreprocessOpenCard(skill));
        if (skill is Skill_random_array)
            list.Add(new SkillPreprocessRandomArrayIndex(skill));
        return list;
    }
}

/// <summary>
/// A burial rite: a follower of the hand is put into play and destroyed at once.
/// </summary>
public class SkillPreprocessBurialRite : SkillPreprocessBase
{
    public SkillPreprocessBurialRite(SkillBase skill)
        : base(skill)
    {
    }

    /// <summary>
    /// The followers of the player's hand other than the card itself, while the field has room.
    /// </summary>
    public static List<BattleCardBase> GetBurialRiteTarget(BattlePlayerBase player, BattleCardBase card)
    {
        if (player == null || player.ClassAndInPlayCardList.Count > 5)
            return new List<BattleCardBase>();
        return player.HandCardList.Where(c => c != card && c.IsUnit).ToList();
    }
}

/// <summary>
/// A necromancy: the skill spends shadows of the cemetery.
/// </summary>
public class SkillPreprocessNecromance : SkillPreprocessBase
{
    public SkillPreprocessNecromance(SkillBase skill)
        : base(skill)
    {
    }
}

/// <summary>
/// The card is shown to the opponent from the hand before the skill applies.
/// </summary>
public class SkillPreprocessOpenCard : SkillPreprocessBase
{
    public const string HAND_SKILL_1_EFFECT = "cmn_hand_skill_1";
    public const string HAND_SKILL_1_SE = "se_cmn_hand_skill_1";

    public SkillPreprocessOpenCard(SkillBase skill)
        : base(skill)
    {
    }
}

/// <summary>
/// The random array a random-array skill drew last (its indexes in their random order), kept so
/// that a later skill can take the same indexes.
/// </summary>
public class SkillPreprocessRandomArrayIndex : SkillPreprocessBase
{
    public int[] RandomIndexes { get; set; }

    public SkillPreprocessRandomArrayIndex(SkillBase skill)
        : base(skill)
    {
        RandomIndexes = new int[0];
    }
}
