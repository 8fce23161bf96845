public abstract partial class BattleManagerBase
{
    /// <summary>The battle scene's control (starts the battle, ends it and leaves the scene).</summary>
    public BattleControl GetBattleControl()
    {
        return GameMgr.GetIns().GetBattleCtrl();
    }
}
