using System.Linq;

/// <summary>
/// Which timings the card's skills have, as the replay marks them.
/// </summary>
public partial class SkillCollectionBase
{
    public class SkillTimingInfo
    {
        private readonly SkillCollectionBase _skills;

        public SkillTimingInfo(SkillCollectionBase skills)
        {
            _skills = skills;
        }

        /// <summary>One of the skills is a last word.</summary>
        public bool IsWhenDestroy
        {
            get { return _skills.Any(s => s.IsWhenDestroySkill); }
        }
    }

    /// <summary>A collection of the given skills, in their order (e.g. the evolve skills of a card).</summary>
    public static SkillCollectionBase Of(System.Collections.Generic.IEnumerable<SkillBase> skills)
    {
        var collection = new SkillCollectionBase();
        foreach (var skill in skills)
            collection.Add(skill);
        return collection;
    }

    private SkillTimingInfo _timingInfo;

    public SkillTimingInfo _skillTimingInfo
    {
        get
        {
            if (_timingInfo == null)
                _timingInfo = new SkillTimingInfo(this);
            return _timingInfo;
        }
    }
}
