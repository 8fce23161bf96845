/// <summary>
/// Shared arena entry data: join flag, crystal, rupy and ticket costs, expiry info and loot box
/// type.
/// </summary>
public abstract class ArenaEntryDataBase
{
    public bool isJoin;
    public int crystalCost;
    public int rupyCost;
    public int ticketCost;
    public Wizard.ShopExpirtyInfo ExpirtyInfo { get; set; }
    public Wizard.PlayerStaticData.LootBoxType LootBoxType { get; set; }
}
