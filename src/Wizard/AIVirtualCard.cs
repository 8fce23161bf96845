namespace Wizard
{
    /// <summary>
    /// A card as the AI pictures it while it weighs plays (the tags' owner, a target, a drawn
    /// token): it stands for the battle card it was made from, on a field of the AI's picture, on
    /// the AI's side (ally) or the enemy's.
    /// </summary>
    public class AIVirtualCard
    {
        public BattleCardBase BaseCard { get; private set; }

        public AIVirtualCard(BattleCardBase baseCard)
        {
            BaseCard = baseCard;
        }

        public AIVirtualCard(BattleCardBase baseCard, AIVirtualField field, bool isAlly) : this(baseCard)
        {
            Field = field;
            IsAlly = isAlly;
        }

        public AIVirtualField Field { get; private set; }

        public bool IsAlly { get; private set; }

        /// <summary>The card whose tag made this token (set when the token is drawn).</summary>
        public AIVirtualCard TokenOwner { get; private set; }

        /// <summary>
        /// A token drawn by tagOwner's tag: it goes to its side's hand on its field.
        /// </summary>
        public void InitAtDrawToken(AIVirtualCard tagOwner, AISituationInfo situation)
        {
            TokenOwner = tagOwner;
            (IsAlly ? Field.AllyHandCards : Field.GetEnemyHandCardList()).Add(this);
        }
    }
}
