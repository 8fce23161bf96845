/// <summary>
/// Stands in a card list where no card is (a discard that discarded nothing); filters skip it.
/// </summary>
public class NullBattleCard : BattleCardBase
{
    private static readonly CardBasePrm NullParameter = new CardBasePrm(0, "", CardBasePrm.ClanType.NONE,
        CardBasePrm.CharaType.NONE, 0, 0, 0, 0, 0, null, null, null);

    public NullBattleCard(bool isPlayer)
        : base(new BuildInfo(NullParameter, isPlayer, -1, null))
    {
    }
}
