/*
 * Result entry made of a rank icon and a card thumbnail. The thumbnail shows the medium image and
 * the card name, plus a voice only when the card has one.
 */
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    public class VoteResultItem : MonoBehaviour
    {
        [SerializeField]
        private VoteRankIcon _rankIcon;
        [SerializeField]
        private CardThumbnail _cardThumbnail;
        
        public void Init(int rankIndex, CardInfo cardInfo)
        {
            _rankIcon.Init(rankIndex);
            SetCardThumbnail(cardInfo);
        }
        
        private void SetCardThumbnail(CardInfo cardInfo)
        {
            var path = cardInfo.MediumThumbnailFetchPath;
            
            // The texture is loaded at once with LoadObject, not by a coroutine.
            var texture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(path);
            _cardThumbnail.Init(texture);
            _cardThumbnail.SetCardName(cardInfo.Name);
            if (cardInfo.HasCharacterVoice)
                _cardThumbnail.SetCharacterVoice(cardInfo.CharacterVoice);
        }
    }
}
