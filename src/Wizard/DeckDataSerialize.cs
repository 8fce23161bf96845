/*
 * Stores a DeckData's fields through PlayerPrefsWrapper under keys given by the caller, and
 * rebuilds a deck from the same keys. Save and Load touch the same set of keys, so a saved deck
 * round-trips. The sub-class is stored only when the default behaviour of the constructor's format
 * uses one. The card list is stored only after CardIdListKey has been assigned, and it is kept as
 * a LitJson array.
 */
namespace Wizard
{
    using LitJson;
    using System.Collections.Generic;

    public class DeckDataSerialize
    {
        private KeyValuePair<string, int> _deckIdKey;
        private KeyValuePair<string, int> _classNoKey;
        private KeyValuePair<string, int> _subClassNoKey;
        private KeyValuePair<string, string> _sleeveIdKey;
        private KeyValuePair<string, int> _skinIdKey;
        private KeyValuePair<string, int> _formatKey;
        private KeyValuePair<string, string> _myRotationIdKey;
        /// <summary>
        /// While this is null, both Save and Load skip the card list. The CardIdListKey setter is
        /// the only place that fills it.
        /// </summary>
        private KeyValuePair<string, string>? _cardIdListKey;
        private Format _format;

        public DeckDataSerialize(Format format, KeyValuePair<string, int> deckIdKey, KeyValuePair<string, int> classKey, KeyValuePair<string, int> subClassKey, KeyValuePair<string, string> sleeveKey, KeyValuePair<string, int> skinKey, KeyValuePair<string, int> formatKey, KeyValuePair<string, string> myRotationIdKey)
        {
            _format = format;
            _deckIdKey = deckIdKey;
            _classNoKey = classKey;
            _subClassNoKey = subClassKey;
            _sleeveIdKey = sleeveKey;
            _skinIdKey = skinKey;
            _formatKey = formatKey;
            _myRotationIdKey = myRotationIdKey;
        }

        public DeckData Load()
        {
            // The deck's format comes from the stored int, not from `_format`. `_format` only
            // decides the sub-class handling.
            DeckData data = new DeckData((Format) PlayerPrefsWrapper.GetValue(_formatKey), DeckAttributeType.Invalid);
            data.SetDeckID(PlayerPrefsWrapper.GetValue(_deckIdKey));
            data.SetDeckClassID(PlayerPrefsWrapper.GetValue(_classNoKey));
            // The sleeve id is a long and is kept as a string. long.Parse throws if the stored
            // text is not a valid long.
            data.SetDeckSleeveID(long.Parse(PlayerPrefsWrapper.GetValue(_sleeveIdKey)));
            data.SetSkinId(PlayerPrefsWrapper.GetValue(_skinIdKey));
            if (FormatBehaviorManager.GetDefaultBehaviour(_format).UseSubClass)
            {
                data.SetDeckSubClassID(PlayerPrefsWrapper.GetValue(_subClassNoKey));
            }
            string myRotationId = PlayerPrefsWrapper.GetValue(_myRotationIdKey);
            // An empty stored string maps back to null, which matches Save writing string.Empty
            // for a null or empty id.
            data.MyRotationId = string.IsNullOrEmpty(myRotationId) ? null : myRotationId;
            if (_cardIdListKey != null)
            {
                // Example: stored text "[101,102]" becomes a list holding 101 and 102.
                List<int> cardIdList = JsonMapper.ToObject<List<int>>(PlayerPrefsWrapper.GetValue(_cardIdListKey.Value));
                data.SetCardIdList(cardIdList);
            }
            return data;
        }

        public void Save(DeckData deck)
        {
            PlayerPrefsWrapper.SetValue(_deckIdKey, deck.GetDeckID());
            PlayerPrefsWrapper.SetValue(_classNoKey, deck.GetDeckClassID());
            PlayerPrefsWrapper.SetValue(_sleeveIdKey, deck.GetDeckSleeveID().ToString());
            PlayerPrefsWrapper.SetValue(_skinIdKey, deck.GetSkinId(false));
            PlayerPrefsWrapper.SetValue(_formatKey, (int) deck.Format);
            if (FormatBehaviorManager.GetDefaultBehaviour(_format).UseSubClass)
            {
                PlayerPrefsWrapper.SetValue(_subClassNoKey, deck.GetDeckSubClassID());
            }
            PlayerPrefsWrapper.SetValue(_myRotationIdKey, string.IsNullOrEmpty(deck.MyRotationId) ? string.Empty : deck.MyRotationId);
            if (_cardIdListKey != null)
            {
                string json = JsonMapper.ToJson(deck.GetCardIdList());
                PlayerPrefsWrapper.SetValue(_cardIdListKey.Value, json);
            }
        }

        /// <summary>
        /// This property is write-only. Assign it before calling Load or Save if the card list
        /// should be included.
        /// </summary>
        public KeyValuePair<string, string> CardIdListKey
        {
            set
            {
                _cardIdListKey = new KeyValuePair<string, string>?(value);
            }
        }
    }
}
