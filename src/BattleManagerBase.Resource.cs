using Wizard.Battle.Resource;

/// <summary>
/// The resource manager that loads the battle's effects and card art for the screen.
/// </summary>
public abstract partial class BattleManagerBase
{
    public BattleResourceMgr BattleResourceMgr { get; protected set; }
}
