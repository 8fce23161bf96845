/*
 * Draws one voting slot: the icon for its class id and a small thumbnail of the chosen card.
 */
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    public class VoteSlot : MonoBehaviour
    {
        [SerializeField]
        private UISprite _classIconSprite = null;

        [SerializeField]
        private UITexture _cardThumbnailTexture = null;


        public void UpdateSlot(VoteSlotInfo slotInfo)
        {
            _classIconSprite.spriteName = ClassCharaPrm.GetIconSpriteName(slotInfo.ClassId);
            SetCardThumbnail(slotInfo.CardInfo);
        }


        private void SetCardThumbnail(CardInfo cardInfo)
        {
            // A slot whose CardInfo is null shows the empty thumbnail instead.
            var texPath = cardInfo != null ? cardInfo.SmallThumbnailFetchPath : LeaderVoteUtility.SmallEmptyThumbnailFetchPath;
            _cardThumbnailTexture.mainTexture = ResourcesManager.LoadObject<Texture>(texPath);
        }
    }
}
