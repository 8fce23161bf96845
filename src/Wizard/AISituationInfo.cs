using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// What the AI knows of the situation it judges in, handed along with an emote request
    /// (EnemyAI.GetEmote) and to the AI's tags: among it the cards its own side drew.
    /// </summary>
    public class AISituationInfo
    {
        private readonly List<AIVirtualCard> _ownDrewCardList = new List<AIVirtualCard>();

        public List<AIVirtualCard> OwnDrewCardList { get { return _ownDrewCardList; } }

        /// <summary>Adds the cards drawn (a draw of no card hands over null).</summary>
        public void RegisterOwnDrewCardList(List<AIVirtualCard> drewCards)
        {
            if (drewCards != null)
            {
                _ownDrewCardList.AddRange(drewCards);
            }
        }
    }
}
