public abstract partial class BattleManagerBase
{
    /// <summary>The battle UI's root component (the battle scene sets it when it builds the UI).</summary>
    public BattleUIContainer BattleUIContainer { get; set; }
}
