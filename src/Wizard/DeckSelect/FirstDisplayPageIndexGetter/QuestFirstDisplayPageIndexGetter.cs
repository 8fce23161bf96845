/*
 * Chooses the first deck-select page for a quest. The current quest stage ID from the game's data
 * manager selects the deck saved as last used for that stage. If there is none, or no page holds
 * it, the default getter decides with no primary deck.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.DeckSelect.FirstDisplayPageIndexGetter
{
    public class QuestFirstDisplayPageIndexGetter : FirstDisplayPageIndexGetterBase
    {
        protected override int DerivedGet(List<DeckSelectUI.PageData> pageList, Format viewFormat, bool canUseNonPossessionCard)
        {
            var stageId = GameMgr.GetIns().GetDataMgr().QuestBattleData.QuestStageId;
            var lastUsedDeck = new QuestLastUsedDeckSaveDataManager().GetDeck(stageId);
            if (lastUsedDeck == null || !TryGetPageIndex(pageList, lastUsedDeck, out int pageIndex))
            {
                return new DefaultFirstDisplayPageIndexGetter().Get(pageList, viewFormat, null, canUseNonPossessionCard);
            }

            return pageIndex;
        }

        /// <summary>
        /// Only pages of the saved format are searched, so a deck with the same ID on a page of
        /// another format is ignored. Returns true with the first matching index, or false with
        /// pageIndex 0.
        /// </summary>
        private static bool TryGetPageIndex(List<DeckSelectUI.PageData> pageList, QuestLastUsedDeckSaveDataManager.ExtractedDeckData deckData, out int pageIndex)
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
