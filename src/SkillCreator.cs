/*
 * Turns one skill's master data into a live skill object. Create looks up the skill class by name
 * through reflection, trying a NetworkSkill_ class first during a network battle. It then builds a
 * SkillParameter from the owner card, both players and a SkillBuildInfo, and constructs the skill
 * with its option text. After that it splits the target text into top-level pieces and hands the
 * target and except keywords to SkillFilterCreator to fill the skill's target filters. Last, it
 * turns each condition piece that SkillBuildInfo saved into a condition checker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Builds a card's skills from its master data. The skill name picks the class (Skill_ plus the
/// name); the target and condition texts become the skill's filters.
/// </summary>
public partial class SkillCreator
{
    /// <summary>
    /// The master data of one skill, kept on the skill for logs and effects.
    /// </summary>
    public partial class SkillBuildInfo
    {
        public string _skill;
        public string _type;
        public string _timing;
        public string _condition;
        public string _target;
        public string _option;
        public string _effectPath;
        public string _sePath;
        public float _effectTime;
        /// <summary>
        /// Each condition piece is rejoined as key, operator and value with the spaces around them
        /// trimmed, so " wrath = true" is stored as "wrath=true"; Create later feeds these strings
        /// back into SkillFilterCreator.SetupCondition, which parses them again.
        /// </summary>
        public List<string> _parsedConditionNew;
        /// <summary>
        /// Target pieces are kept in the same rejoined, space-trimmed form as the conditions.
        /// </summary>
        public List<string> _parsedTargetNew;

        public SkillBuildInfo(string skill, string timing, string condition, string target, string option)
        {
            _skill = skill;
            _type = skill;
            _timing = timing;
            _condition = condition;
            _target = target;
            _option = option;
            _effectPath = "";
            _sePath = "";
            _effectTime = 0f;
            // contents only fills the by-ref parameter of ParseCondition; the parsed pieces it
            // collects are dropped when the constructor ends.
            var contents = new List<SkillFilterCreator.ContentInfo>();
            _parsedConditionNew = new List<string>();
            ParseCondition(condition, ref contents, ref _parsedConditionNew);
            _parsedTargetNew = ParseContentInfos(target).Select(info => info.ToString()).ToList();
        }
    }

    /// <summary>
    /// The card and players every skill built here is tied to; Create copies them into each
    /// SkillParameter.
    /// </summary>
    private readonly BattleCardBase _ownerCard;
    private readonly BattlePlayerBase _self;
    private readonly BattlePlayerBase _opponent;
    /// <summary>
    /// Kept as object; Create casts it with as, so a value that is not an IBattleResourceMgr
    /// reaches the skill as null.
    /// </summary>
    private readonly object _resourceMgr;

    public SkillCreator(BattleCardBase ownerCard, BattlePlayerBase self, BattlePlayerBase opponent, object resourceMgr)
    {
        _ownerCard = ownerCard;
        _self = self;
        _opponent = opponent;
        _resourceMgr = resourceMgr;
    }

    /// <summary>
    /// The class a skill name builds, or null when there is none.
    /// </summary>
    public static Type FindSkillType(string skillName)
    {
        // Assembly.GetType returns null for a name with no type, so an unknown skill gives null
        // instead of throwing; only the assembly holding SkillBase is searched, e.g. "draw" looks
        // for Skill_draw.
        return typeof(SkillBase).Assembly.GetType("Skill_" + skillName);
    }

    public virtual SkillBase Create(CardBasePrm.SkillData data, bool isEvolveSkill = false)
    {
        // A network battle builds the network kind of a skill where there is one.
        var network = BattleManagerBase.GetIns() as NetworkBattleManagerBase;
        // Outside a network battle, network is null and the NetworkSkill_ lookup is skipped;
        // inside one, a missing NetworkSkill_ class falls back to the Skill_ class.
        var type = (network != null ? typeof(SkillBase).Assembly.GetType("NetworkSkill_" + data.Skill) : null) ?? FindSkillType(data.Skill);
        // A type that is found but does not derive from SkillBase is refused in the same way as an
        // unknown name.
        if (type == null || !typeof(SkillBase).IsAssignableFrom(type))
            throw new ArgumentException("card " + _ownerCard.BaseParameter.CardId + ": unknown skill " + data.Skill);

        var prm = new SkillParameter
        {
            ownerCard = _ownerCard,
            selfBattlePlayer = _self,
            opponentBattlePlayer = _opponent,
            resourceMgr = _resourceMgr as Wizard.Battle.Resource.IBattleResourceMgr,
            buildInfo = new SkillBuildInfo(data.Skill, data.Timing, data.Condition, data.Target, data.Option),
            isEvolveSkill = isEvolveSkill,
        };
        // The literal "none" means no option, so the skill gets an empty string instead.
        string option = data.Option == "none" ? string.Empty : data.Option;
        // A class with a (NetworkBattleManagerBase, SkillParameter, string) constructor also gets
        // the battle manager, which is null outside a network battle; any other class needs a
        // (SkillParameter, string) constructor or Activator throws.
        var skill = (SkillBase)(type.GetConstructor(new[] { typeof(NetworkBattleManagerBase), typeof(SkillParameter), typeof(string) }) != null
            ? Activator.CreateInstance(type, network, prm, option) : Activator.CreateInstance(type, prm, option));

        var targetContents = new List<SkillFilterCreator.ContentInfo>();
        var targetKeys = new List<string>();
        var exceptKeys = new List<string>();
        // The target text is parsed again here because the target and except keywords are needed
        // apart, e.g. "target=inplay|hand&except=self" gives targetKeys [inplay, hand] and
        // exceptKeys [self].
        ParseTarget(data.Target, ref targetContents, ref targetKeys, ref exceptKeys);
        var targets = new ApplySkillTargetFilterCollection();
        // Every target piece, the target and except pieces included, is handed over as content
        // before any zone filter is added.
        targets.SetupContent(targetContents);
        foreach (var key in targetKeys)
            SkillFilterCreator.SetupTarget(targets, key, _ownerCard, skill);
        foreach (var key in exceptKeys)
            SkillFilterCreator.SetupExceptTarget(targets, key, _ownerCard, skill);
        skill.TargetFilter = targets;

        var conditions = new ConditionSkillFilterCollection();
        foreach (var key in prm.buildInfo._parsedConditionNew)
            SkillFilterCreator.SetupCondition(conditions, key, _ownerCard, skill);
        skill.ConditionFilter = conditions;
        return skill;
    }

    /// <summary>
    /// Splits "k=v&amp;k=v" into its pieces; "none" and an empty text give none.
    /// </summary>
    public static List<SkillFilterCreator.ContentInfo> ParseContentInfos(string text)
    {
        var list = new List<SkillFilterCreator.ContentInfo>();
        // A null, empty or "none" text returns an empty list before splitting, so no piece is
        // produced for it.
        if (string.IsNullOrEmpty(text) || text == "none")
            return list;
        foreach (var piece in SplitTopLevel(text))
        {
            // Empty pieces left by a doubled or trailing '&' are skipped, e.g. "a=1&&b=2&" keeps
            // two pieces.
            if (piece.Length > 0)
                list.Add(SkillFilterCreator.ContentInfo.Parse(piece));
        }
        return list;
    }

    /// <summary>
    /// A condition text: every piece is one check ("wrath=true", "play_count&gt;=2").
    /// </summary>
    public static void ParseCondition(string text, ref List<SkillFilterCreator.ContentInfo> contentInfos, ref List<string> conditionKeys)
    {
        foreach (var info in ParseContentInfos(text))
        {
            contentInfos.Add(info);
            conditionKeys.Add(info.ToString());
        }
    }

    /// <summary>
    /// A target text: "target" and "except" name zones (several split by '|'); the other pieces
    /// narrow the cards.
    /// </summary>
    public static void ParseTarget(string text, ref List<SkillFilterCreator.ContentInfo> contentInfos, ref List<string> targetKeys, ref List<string> exceptKeys)
    {
        foreach (var info in ParseContentInfos(text))
        {
            contentInfos.Add(info);
            // Keys are compared exactly and case-sensitively; only the value is split, on every
            // '|' it contains.
            if (info.Key == "target")
                targetKeys.AddRange(info.Value.Split('|'));
            else if (info.Key == "except")
                exceptKeys.AddRange(info.Value.Split('|'));
        }
    }

    /// <summary>
    /// Splits on '&amp;' only where no brace is open, so "damage={a&amp;b} &amp; card_type=unit"
    /// yields "damage={a&amp;b}" and "card_type=unit"; each piece is trimmed, and the text after
    /// the last '&amp;' is yielded even when it is empty.
    /// </summary>
    private static IEnumerable<string> SplitTopLevel(string text)
    {
        int depth = 0;
        int start = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '{') depth++;
            else if (text[i] == '}') depth--;
            else if (text[i] == '&' && depth == 0)
            {
                yield return text.Substring(start, i - start).Trim();
                start = i + 1;
            }
        }
        yield return text.Substring(start).Trim();
    }
}
