using Wizard.Battle.View.Vfx;

public partial class NetworkWatchBattleMgr
{
    /// <summary>
    /// The move back to its place of a card a watched player is holding, for the view steps that
    /// take the card over (evolve, skill selection); no skill is involved.
    /// </summary>
    public VfxBase CreateVfxResetPositionByCardBase(BattleCardBase card)
    {
        return CreateVfxResetPositionByCardBase(card, null);
    }
}
