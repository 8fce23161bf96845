/*
 * Shows one candidate card in a selection slot. When a page links a CardInfo, the item loads the
 * medium thumbnail and sets the name, character voice and voice button. A thumbnail click reports
 * the linked card through the callback from Init, and the voice button plays that card's voice.
 */
using Cute;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    using static Cute.Toolbox;
    /// <summary>
    /// CardThumbnail を包む選択要素。
    /// </summary>
    public class SelectionItem : MonoBehaviour
    {
        [SerializeField] private CardThumbnail _cardThumbnail;

        private System.Action<CardInfo> _itemClickCallback;

        public CardInfo LinkedCardInfo { get; private set; }

        public Transform SelectedMarkParent => transform;


        public void Init(System.Action<CardInfo> itemClickCallback)
        {
            _itemClickCallback = itemClickCallback;
        }

        public void LinkCard(CardInfo cardInfo)
        {
            // Compares references, so relinking the same card skips reloading the thumbnail.
            if (LinkedCardInfo != cardInfo)
            {
                LinkedCardInfo = cardInfo;
                SetCardThumbnail(cardInfo);
            }
        }

        public void UnlinkCard()
        {
            if (LinkedCardInfo != null)
            {
                LinkedCardInfo = null;
                _cardThumbnail.Init(null);
            }
        }

        private void OnClickItem()
        {
            _itemClickCallback.Call(LinkedCardInfo);
        }

        private void OnClickVoicePlayButton()
        {
            var soundMgr = GameMgr.GetIns().GetSoundMgr();
            // Stops every playing voice before starting this card's scenario, so a previous card's
            // voice does not keep playing underneath. Both calls pass 0.5.
            soundMgr.StopVoiceAll(0.5f);
            soundMgr.PlayVoiceScenario(LinkedCardInfo.VoiceId, 0.5f);
        }

        private void SetCardThumbnail(CardInfo cardInfo)
        {
            // Loads from the fetch path. RootView loads the matching MediumThumbnailLoadPath in
            // advance.
            var thumbnail = ResourcesManager.LoadObject<Texture>(cardInfo.MediumThumbnailFetchPath);
            _cardThumbnail.Init(thumbnail);
            _cardThumbnail.SetThumbnailButtonClickCallback(OnClickItem);
            _cardThumbnail.SetCardName(cardInfo.Name);
            if (cardInfo.HasCharacterVoice)
            {
                _cardThumbnail.SetCharacterVoice(cardInfo.CharacterVoice);
            }

            if (cardInfo.HasVoice)
            {
                _cardThumbnail.SetVoicePlayButtonCallback(OnClickVoicePlayButton);
            }
        }
    }
}
