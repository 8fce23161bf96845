using Wizard.Battle.View.Vfx;

/// <summary>
/// What the battle screen reads of a card's abilities.
/// </summary>
public partial class SkillApplyInformation
{
    public bool IsSkillCantAtkUnit { get { return IsCantAttack || IsSkillCantAtkAll; } }

    public bool IsSkillCantAtkClass { get { return IsSkillCantAtkUnit; } }

    public VfxBase CreateVfxSkillProtection()
    {
        var view = _card.BattleCardView;
        return view == null ? NullVfx.GetInstance() : new DelaySetupVfx(() => view.HideBattleCardIcon());
    }
}
