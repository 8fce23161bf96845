namespace Wizard
{
    /// <summary>
    /// A card as the AI pictures it while it weighs plays (the tags' owner, a target, a drawn
    /// token): it stands for the battle card it was made from. The AIs in the build read only
    /// that card (EnemyAITutorial's target selection); the simulation members its tags use come
    /// with the tag logic, which is not in the build yet.
    /// </summary>
    public class AIVirtualCard
    {
        public BattleCardBase BaseCard { get; private set; }

        public AIVirtualCard(BattleCardBase baseCard)
        {
            BaseCard = baseCard;
        }
    }
}
