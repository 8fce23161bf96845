/*
 * Splits the candidate list into fixed-size pages and tracks the current page index, with optional
 * wrap-around at both ends. Callers check CanChangeNextPage or CanChangePreviousPage before
 * changing page. They can also jump straight to the page that holds a given card.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.PopularityVote.Neutral
{
    /// <summary>
    /// 一ページ内にアイテム数以上の要素がある場合、分割してまとめておき、ページをめくる処理をするクラス
    /// </summary>
    public class SelectionPageInfoManager
    {
        private readonly CardInfo[][] _cardInfosPerPage;
        private readonly bool _isPageLoop;
        /// <summary>
        /// Zero-based; CurrentPageNumber exposes it one-based.
        /// </summary>
        private int _currentPageIndex;

        public int PageNum => _cardInfosPerPage.Length;
        public int CurrentPageNumber => _currentPageIndex + 1;
        public IReadOnlyList<CardInfo> CurrentPageCardInfos => _cardInfosPerPage[_currentPageIndex];
        public bool CanChangeNextPage => FindNextPage().HasValue;
        public bool CanChangePreviousPage => FindPreviousPage().HasValue;

        // cardInfos を itemNumPerPage ごとに分割する。割り切れなければ最終ページのみ件数が少なくなる。
        public SelectionPageInfoManager(IEnumerable<CardInfo> cardInfos, int itemNumPerPage, bool isPageLoop)
        {
            _cardInfosPerPage = SplitCardInfosByPage(itemNumPerPage, cardInfos);
            _isPageLoop = isPageLoop;
        }

        private static CardInfo[][] SplitCardInfosByPage(int itemNumPerPage, IEnumerable<CardInfo> cardInfos)
        {
            // 端数も1ページとして数える。件数が0ならページ数も0。
            var cardCount = cardInfos.Count();
            // Ceiling division: 17 cards at 8 per page give (17-1)/8+1 = 3 pages, holding 8, 8 and
            // 1 cards.
            var pageNum = cardCount != 0 ? (cardCount - 1) / itemNumPerPage + 1 : 0;

            var cardInfosByPage = new CardInfo[pageNum][];
            for (var i = 0; i < pageNum; i++)
            {
                cardInfosByPage[i] = cardInfos.Skip(i * itemNumPerPage).Take(itemNumPerPage).ToArray();
            }

            return cardInfosByPage;
        }

        public void ChangePreviousPage()
        {
            // Value throws when there is no previous page, so check CanChangePreviousPage first.
            _currentPageIndex = FindPreviousPage().Value;
        }
        
        private int? FindPreviousPage()
        {
            var prevIndex = _currentPageIndex - 1;
            if (prevIndex >= 0) return prevIndex;
            if (!_isPageLoop) return null;
            // With looping on, stepping back from the first page lands on the last.
            return PageNum - 1;
        }

        public void ChangeNextPage()
        {
            _currentPageIndex = FindNextPage().Value;
        }
        
        private int? FindNextPage()
        {
            var nextIndex = _currentPageIndex + 1;
            if (nextIndex < PageNum) return nextIndex;
            if (!_isPageLoop) return null;
            // Example with 3 pages: next from index 2 gives 0 when looping and null when not.
            return 0;
        }

        // 指定したカードを含むページに切り替える
        public void ChangePageContainsCard(CardInfo cardInfo)
        {
            // Throws if no page holds the card. Contains compares using the default equality for
            // CardInfo.
            _currentPageIndex = FindPageContainsCard(cardInfo).Value;
        }

        private int? FindPageContainsCard(CardInfo cardInfo)
        {
            for (var i = 0; i < _cardInfosPerPage.Length; i++)
            {
                if (_cardInfosPerPage[i].Contains(cardInfo))
                    return i;
            }

            return null;
        }        
    }
}
