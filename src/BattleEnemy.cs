/// <summary>
/// The opposing side. In a solo battle the AI plays it: EnableEnemyAI decides whether the AI
/// takes its turns.
/// </summary>
public class BattleEnemy : BattlePlayerBase
{
    public bool EnableEnemyAI { get; set; }

    public BattleEnemy(BattleManagerBase battleMgr, object resourceMgr)
        : base(battleMgr, false, resourceMgr)
    {
        EnableEnemyAI = true;
    }
}
