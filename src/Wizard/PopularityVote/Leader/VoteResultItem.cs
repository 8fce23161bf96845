/*
 * Shows one vote result: it sets the class icon from the class id and puts a card created
 * elsewhere under _cardRoot through LeaderVoteUtility.SetParent.
 */
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    public class VoteResultItem : MonoBehaviour
    {
        [SerializeField]
        private UISprite _classIconSprite = null;

        [SerializeField]
        private GameObject _cardRoot = null;


        public void Init(CardWithClassId card)
        {
            // クラスアイコン
            _classIconSprite.spriteName = ClassCharaPrm.GetIconSpriteName(card.ClassId);

            // カード
            AttachCard(card.Card);
        }

        private void AttachCard(CardListTemplate card)
        {
            LeaderVoteUtility.SetParent(card.transform, _cardRoot.transform);
        }
    }
}
