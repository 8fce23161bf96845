/*
 * Shows a card thumbnail texture with optional extras: a clickable thumbnail, a card name, a
 * character-voice label and a voice play button. Init turns every extra off, and each setter turns
 * on only its own part. The name and voice setters also show the shared info base sprite. Init
 * reaches the extras through null-checked helpers, so it works on a prefab that lacks some of
 * them. The setters use their fields directly, so a caller should only use the setters for parts
 * the prefab actually has.
 */
using UnityEngine;

namespace Wizard.PopularityVote.Neutral
{
    public class CardThumbnail : MonoBehaviour
    {
        [SerializeField] private UITexture _thumbnailTexture;
        [SerializeField] private UIButton _thumbnailButton;
        [SerializeField] private UISprite _infoBaseSprite;
        [SerializeField] private UILabel _cardNameLabel;
        [SerializeField] private UILabel _characterVoiceLabel;
        [SerializeField] private UIButton _voicePlayButton;

        public void Init(Texture thumbnailTexture)
        {
            _thumbnailTexture.mainTexture = thumbnailTexture;

            // The thumbnail button is disabled rather than hidden, so the image stays visible but
            // cannot be clicked until a callback is set.
            SetEnableWithNullCheck(_thumbnailButton, false);
            SetActiveWithNullCheck(_infoBaseSprite, false);
            SetActiveWithNullCheck(_cardNameLabel, false);
            SetActiveWithNullCheck(_characterVoiceLabel, false);
            SetActiveWithNullCheck(_voicePlayButton, false);
        }

        public void SetThumbnailButtonClickCallback(EventDelegate.Callback callback)
        {
            _thumbnailButton.isEnabled = true;
            // EventDelegate.Set replaces any earlier onClick handlers, so calling this again does
            // not stack callbacks.
            EventDelegate.Set(_thumbnailButton.onClick, callback);
        }

        public void SetCardName(string name)
        {
            _cardNameLabel.gameObject.SetActive(true);
            _cardNameLabel.text = name;
            SetActiveWithNullCheck(_infoBaseSprite, true);
        }

        public void SetCharacterVoice(string cv)
        {
            _characterVoiceLabel.gameObject.SetActive(true);
            // The label shows the system text for "Card_0149", then a space, then the voice actor
            // name.
            _characterVoiceLabel.text = $"{Data.SystemText.Get("Card_0149")} {cv}";
            SetActiveWithNullCheck(_infoBaseSprite, true);
        }

        public void SetVoicePlayButtonCallback(EventDelegate.Callback callback)
        {
            _voicePlayButton.gameObject.SetActive(true);
            EventDelegate.Set(_voicePlayButton.onClick, callback);
        }

        /// <summary>
        /// These overloads apply the change only when the field is assigned, one per component type
        /// used by Init.
        /// </summary>
        private static void SetEnableWithNullCheck(UIButton button, bool enable)
        {
            if (button != null)
            {
                button.isEnabled = enable;
            }
        }
        
        private static void SetActiveWithNullCheck(UISprite sprite, bool active)
        {
            if (sprite != null)
            {
                sprite.gameObject.SetActive(active);
            }
        }
        
        private static void SetActiveWithNullCheck(UILabel label, bool active)
        {
            if (label != null)
            {
                label.gameObject.SetActive(active);
            }
        }
        
        private static void SetActiveWithNullCheck(UIButton button, bool active)
        {
            if (button != null)
            {
                button.gameObject.SetActive(active);
            }
        }
    }
}
