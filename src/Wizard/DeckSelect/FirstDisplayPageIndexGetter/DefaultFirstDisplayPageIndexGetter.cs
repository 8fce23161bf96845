/*
 * Picks the page to show first by restoring the last selected deck for the current format, read
 * from PlayerPrefs. Failing that, it picks the first page holding a usable deck of a given
 * attribute, trying attributes in a fixed priority order. DerivedGet does the format and ID
 * lookup, then calls TryGetPageIndexByAttribute once per attribute until one succeeds, ending at
 * page 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.DeckSelect.FirstDisplayPageIndexGetter
{
    public class DefaultFirstDisplayPageIndexGetter : FirstDisplayPageIndexGetterBase
    {
        protected override int DerivedGet(List<DeckSelectUI.PageData> pageList, Format viewFormat, bool canUseNonPossessionCard)
        {
            int lastSelectDeckId = 0;
            var displayFormat = viewFormat;

            // For Max or All, the format stored with the last selection replaces the view format
            // before the ID key is chosen.
            if (viewFormat == Format.Max || viewFormat == Format.All)
            {
                displayFormat = (Format)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_FORMAT);
            }

            // Each format reads its own saved deck ID key, and Max reads the last battle deck ID.
            // Any other format becomes Max with ID 0, so the loop below then looks for a Max page
            // holding a deck whose ID is 0.
            switch (displayFormat)
            {
                case Format.Rotation:
                    lastSelectDeckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_ID_ROTATION);
                    break;
                case Format.Unlimited:
                    lastSelectDeckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_ID_UNLIMITED);
                    break;
                case Format.PreRotation:
                    lastSelectDeckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_ID_PRE_ROTATION);
                    break;
                case Format.Crossover:
                    lastSelectDeckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_ID_CROSSOVER);
                    break;
                case Format.MyRotation:
                    lastSelectDeckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_ID_MY_ROTATION);
                    break;
                case Format.Avatar:
                    lastSelectDeckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_ID_AVATAR);
                    break;
                case Format.Max:
                    lastSelectDeckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID);
                    break;
                default:
                    displayFormat = Format.Max;
                    break;
            }

            // The first page of the chosen format that contains the remembered deck wins, whether
            // or not that deck is usable; usability is checked only in the attribute fallbacks.
            for (int i = 0; i < pageList.Count; i++)
            {
                var page = pageList[i];
                if (page.Format != displayFormat)
                {
                    continue;
                }

                if (page.DeckViewList.FirstOrDefault(deckView => deckView.Deck.GetDeckID() == lastSelectDeckId) != null)
                {
                    return i;
                }
            }

            // Fallback priority is custom, then trial, then default, then sample decks. The first
            // page with any usable deck of that attribute is returned, and 0 if none qualifies.
            if (TryGetPageIndexByAttribute(DeckAttributeType.CustomDeck, pageList, canUseNonPossessionCard, out var pageIndex))
            {
                return pageIndex;
            }

            if (TryGetPageIndexByAttribute(DeckAttributeType.TrialDeck, pageList, canUseNonPossessionCard, out pageIndex))
            {
                return pageIndex;
            }

            if (TryGetPageIndexByAttribute(DeckAttributeType.DefaultDeck, pageList, canUseNonPossessionCard, out pageIndex))
            {
                return pageIndex;
            }

            if (TryGetPageIndexByAttribute(DeckAttributeType.SampleDeck, pageList, canUseNonPossessionCard, out pageIndex))
            {
                return pageIndex;
            }

            return 0;
        }

        /// <summary>
        /// Scans pages in order, skipping other attributes, and stops at the first page with at
        /// least one deck for which IsUsable(canUseNonPossessionCard) is true. pageIndex is 0 on
        /// failure.
        /// </summary>
        private static bool TryGetPageIndexByAttribute(DeckAttributeType attribute, List<DeckSelectUI.PageData> pageList,
            bool canUseNonPossessionCard, out int pageIndex)
        {
            for (int i = 0; i < pageList.Count; i++)
            {
                var page = pageList[i];
                if (page.AttributeType != attribute)
                {
                    continue;
                }

                if (page.DeckViewList.FirstOrDefault(deckView => deckView.Deck.IsUsable(canUseNonPossessionCard)) != null)
                {
                    pageIndex = i;
                    return true;
                }
            }

            pageIndex = 0;
            return false;
        }
    }
}
