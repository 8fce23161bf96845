namespace Wizard
{
    /// <summary>
    /// Where the battle information for the AI opponent of a network battle arrives: it belongs to
    /// the AI it was made for.
    /// </summary>
    public class AIBattleInfoReceiver
    {
        private readonly EnemyAI _enemyAI;

        public AIBattleInfoReceiver(EnemyAI enemyAI)
        {
            _enemyAI = enemyAI;
        }
    }
}
