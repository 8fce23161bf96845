using Wizard.Battle.View.Vfx;

/// <summary>
/// The owner's player draws "count" cards (1 when not given).
/// </summary>
public class Skill_draw : SkillBase
{
    public Skill_draw(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        SkillPrm.selfBattlePlayer.Draw(OptionValue.GetInt(SkillFilterCreator.ContentKeyword.count, 1));
        return NullVfxWithLoading.GetInstance();
    }
}
