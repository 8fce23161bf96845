/*
 * Shared entry point for first-page lookup. Get returns the index of the first page containing
 * primaryDisplayDeck, compared with ==, when one is given and found; otherwise it defers to the
 * subclass's DerivedGet. Passing null skips that search entirely.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.DeckSelect.FirstDisplayPageIndexGetter
{
    public abstract class FirstDisplayPageIndexGetterBase : IFirstDisplayPageIndexGetter
    {
        public int Get(List<DeckSelectUI.PageData> pageList, Format viewFormat, DeckData primaryDisplayDeck, bool canUseNonPossessionCard)
        {
            if (primaryDisplayDeck != null)
            {
                var index = pageList.FindIndex(page => page.DeckViewList.FirstOrDefault(deck => deck.Deck == primaryDisplayDeck) != null);

                if (index >= 0)
                {
                    return index;
                }
            }

            return DerivedGet(pageList, viewFormat, canUseNonPossessionCard);
        }

        protected abstract int DerivedGet(List<DeckSelectUI.PageData> pageList, Format viewFormat, bool canUseNonPossessionCard);
    }
}
