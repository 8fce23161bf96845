/*
 * Splits a candidate list into fixed-size pages and tracks the current page, optionally wrapping
 * around at either end. The Change methods set the index from the matching Find helper's .Value.
 * Callers must check CanChangeNextPage or CanChangePreviousPage, or know the card is present,
 * before calling them. Otherwise the read on a null result throws.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.PopularityVote.Leader
{
    public class SelectionPageInfoManager
    {
        private readonly CardInfo[][] _cardInfosPerPage;
        private readonly bool _isPageLoop;
        private int _currentPageIndex;
        public int PageNum => _cardInfosPerPage.Length;
        public int CurrentPageNumber => _currentPageIndex + 1;
        /// <summary>
        /// Reads the current index directly, so at least one page must exist.
        /// </summary>
        public IReadOnlyList<CardInfo> CurrentPageCardInfos => _cardInfosPerPage[_currentPageIndex];
        public bool CanChangeNextPage => FindNextPage() != null;
        public bool CanChangePreviousPage => FindPreviousPage() != null;

        public SelectionPageInfoManager(IEnumerable<CardInfo> cardInfos, int itemNumPerPage, bool isPageLoop)
        {
            _cardInfosPerPage = SplitCardInfosByPage(itemNumPerPage, cardInfos);
            _isPageLoop = isPageLoop;
        }

        private static CardInfo[][] SplitCardInfosByPage(int itemNumPerPage, IEnumerable<CardInfo> cardInfos)
        {
            var cardNum = cardInfos.Count();
            // Ceiling division: 9 cards at 4 per page gives 8/4+1 = 3 pages of 4, 4 and 1; zero
            // cards gives zero pages. itemNumPerPage must be positive.
            var pageNum = cardNum == 0 ? 0 : (cardNum - 1) / itemNumPerPage + 1;
            var result = new CardInfo[pageNum][];
            for (var i = 0; i < pageNum; i++)
            {
                result[i] = cardInfos.Skip(i * itemNumPerPage).Take(itemNumPerPage).ToArray();
            }
            return result;
        }

        public void ChangePreviousPage()
        {
            _currentPageIndex = FindPreviousPage().Value;
        }

        private int? FindPreviousPage()
        {
            var previousPageValue = _currentPageIndex - 1;
            if (previousPageValue >= 0)
            {
                return previousPageValue;
            }
            // With looping, page 0 wraps to the last page; with one page and looping, index 0
            // wraps to itself, so CanChangePreviousPage is true.
            return _isPageLoop ? PageNum - 1 : (int?)null;
        }

        public void ChangeNextPage()
        {
            _currentPageIndex = FindNextPage().Value;
        }

        private int? FindNextPage()
        {
            var nextPageValue = _currentPageIndex + 1;
            if (nextPageValue < PageNum)
            {
                return nextPageValue;
            }
            // Mirrors FindPreviousPage; for example, index 2 of 3 pages wraps to 0 when looping
            // and gives null otherwise.
            return _isPageLoop ? 0 : (int?)null;
        }

        public void ChangePageContainsCard(CardInfo cardInfo)
        {
            // Throws when the card is on no page, because .Value is read on a null result.
            _currentPageIndex = FindPageContainsCard(cardInfo).Value;
        }

        private int? FindPageContainsCard(CardInfo cardInfo)
        {
            for (var i = 0; i < _cardInfosPerPage.Length; i++)
            {
                // Returns the first page whose array contains the card under default equality.
                if (_cardInfosPerPage[i].Contains(cardInfo))
                {
                    return i;
                }
            }
            return null;
        }
    }
}
