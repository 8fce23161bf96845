using Wizard.Battle.View.Vfx;

/// <summary>
/// Wins the battle at once for the skill's owner.
/// </summary>
public class Skill_special_win : SkillBase
{
    /// <summary>
    /// The strength of the screen shake the win shows; kept for the battle screen.
    /// </summary>
    public static float LastShakeValue { get; private set; }

    public Skill_special_win(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public static void ShakeScreen(float value)
    {
        LastShakeValue = value;
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        return VfxWithLoading.Create(SkillPrm.selfBattlePlayer.BattleMgr.PlaySpecialWin(SkillPrm.selfBattlePlayer));
    }
}
