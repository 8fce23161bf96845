namespace Wizard
{
    /// <summary>
    /// A card in the enemy's hand as the AI pictures it on a field of its own line of play (not the
    /// field after the latest action): a card of the enemy side on that field.
    /// </summary>
    public class EnemyHandVirtualCard : AIVirtualCard
    {
        public EnemyHandVirtualCard(BattleCardBase baseCard, AIVirtualField field) : base(baseCard, field, false)
        {
        }
    }
}
