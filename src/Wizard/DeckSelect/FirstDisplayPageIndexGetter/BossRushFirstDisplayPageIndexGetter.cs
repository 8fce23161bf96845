/*
 * Chooses which deck-select page to open first in boss rush. The base class first tries an
 * explicitly given deck. Otherwise this looks up the deck saved as last used in boss rush, and if
 * that deck is absent or on no page, it hands over to the default getter with no primary deck.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.DeckSelect.FirstDisplayPageIndexGetter
{
    public class BossRushFirstDisplayPageIndexGetter : FirstDisplayPageIndexGetterBase
    {
        protected override int DerivedGet(List<DeckSelectUI.PageData> pageList, Format viewFormat, bool canUseNonPossessionCard)
        {
            var lastUsedDeck = new BossRushLastUsedDeckSaveDataManager().GetDeck();
            if (lastUsedDeck == null || !TryGetPageIndex(pageList, lastUsedDeck, out int pageIndex))
            {
                return new DefaultFirstDisplayPageIndexGetter().Get(pageList, viewFormat, null, canUseNonPossessionCard);
            }

            return pageIndex;
        }

        /// <summary>
        /// Returns the first page whose format equals the saved deck's format and that holds a deck
        /// with the saved ID. Pages of other formats are skipped even if they hold that ID.
        /// pageIndex is 0 when nothing matches.
        /// </summary>
        private static bool TryGetPageIndex(List<DeckSelectUI.PageData> pageList, BossRushLastUsedDeckSaveDataManager.ExtractedDeckData deckData, out int pageIndex)
        {
            for (int i = 0; i < pageList.Count; i++)
            {
                var page = pageList[i];

                if (page.Format != deckData.Format)
                {
                    continue;
                }

                if (page.DeckViewList.Any(x => x.Deck.GetDeckID() == deckData.ID))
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
