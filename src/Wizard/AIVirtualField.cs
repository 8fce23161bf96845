using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// The field as the AI pictures it for one line of play: the cards in each hand and whether
    /// it is the field after the latest action (the token draw and the tags read these), and the AI
    /// whose picture it is.
    /// </summary>
    public class AIVirtualField
    {
        public List<AIVirtualCard> AllyHandCards { get; private set; }

        private readonly List<AIVirtualCard> _enemyHandCards;

        public bool IsLatestActionField { get; private set; }

        public EnemyAI AI { get; private set; }

        public AIVirtualField(List<AIVirtualCard> allyHandCards, List<AIVirtualCard> enemyHandCards, bool isLatestActionField, EnemyAI ai)
        {
            AI = ai;
            AllyHandCards = allyHandCards;
            _enemyHandCards = enemyHandCards;
            IsLatestActionField = isLatestActionField;
        }

        public List<AIVirtualCard> GetEnemyHandCardList()
        {
            return _enemyHandCards;
        }
    }
}
