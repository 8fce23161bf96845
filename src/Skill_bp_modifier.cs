using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Adds "count" battle points (negative: takes them away) to the side of each of its targets
/// (the classes it names), once a side.
/// </summary>
public class Skill_bp_modifier : SkillBase
{
    public Skill_bp_modifier(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        int addBpCount = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.count, 0);
        var vfx = ParallelVfxPlayer.Create();
        var players = parameter.targetCards.Select(c => c.SelfBattlePlayer).Where(p => p != null).Distinct().ToList();
        foreach (var player in players)
        {
            vfx.Register(AddBp(player, addBpCount));
        }
        IsActivity = players.Count > 0 && addBpCount != 0;
        return VfxWithLoading.Create(vfx);
    }

    /// <summary>Changes the side's BP; the network battle reports it first.</summary>
    protected virtual VfxBase AddBp(BattlePlayerBase target, int value)
    {
        return target.AddBp(value, SkillPrm.ownerCard, false);
    }
}
