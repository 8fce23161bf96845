using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.DeckCardEdit
{
    /// <summary>
    /// The card screens' side of a card bundle: the page of cards to pick from (PagingList, a page
    /// of PAGE_CARD_NUM cards of the filtered list) and the picked cards (SelectionAreaList).
    /// </summary>
    public abstract partial class CardBundleControllerBase
    {
        public const int PAGE_CARD_NUM = 16;
        private const float PAGING_CARD_SCALE = 0.65f;

        protected readonly Transform _parentDeck;
        protected readonly Transform _parentPage;
        protected readonly UITexture _sleeveOriginal;
        protected readonly GameObject _cardInfoOriginal;
        protected readonly bool _isIncludingSpotCard;
        protected readonly bool _isSelectableSpotCard;
        protected readonly bool _isHideZeroSpotCardNum;
        //! The fixed part of the paging filter (held cards only, craftable only); FilterParameter adds the menu's choice.
        protected readonly UIBase_CardManager.FilterParameter _filter = new UIBase_CardManager.FilterParameter();
        private List<int> _filteredIdListCache;
        private UIBase_CardManager.FilterParameter _filteredIdListParameter;

        public int CurrentPage { get; protected set; }
        public int MaxPage { get; protected set; }
        public CachingCardBundle PagingList { get; private set; }
        public CardSelectionList SelectionAreaList { get; private set; }

        //! A page's cards are all made.
        public event Action OnCreatePagingCard;

        protected CardBundleControllerBase()
        {
        }

        protected CardBundleControllerBase(Transform parentDeck, Transform parentPage, UITexture sleeveOriginal, GameObject cardInfoOriginal, IFormatBehavior formatBehavior, bool isIncludingSpotCard, bool isSelectableSpotCard, bool isHideZeroSpotCardNum, bool isCacheSelectionCard)
        {
            _parentDeck = parentDeck;
            _parentPage = parentPage;
            _sleeveOriginal = sleeveOriginal;
            _cardInfoOriginal = cardInfoOriginal;
            _formatBehavior = formatBehavior;
            _isIncludingSpotCard = isIncludingSpotCard;
            _isSelectableSpotCard = isSelectableSpotCard;
            _isHideZeroSpotCardNum = isHideZeroSpotCardNum;
            FilterParameter = new UIBase_CardManager.FilterParameter();
            PagingList = new CachingCardBundle(new CardCreator(), parentPage, sleeveOriginal, PAGING_CARD_SCALE, formatBehavior, isIncludingSpotCard);
            SelectionAreaList = new CardSelectionList(_cardNumDict, parentDeck, formatBehavior, isCacheSelectionCard);
        }

        /// <summary>
        /// The ids the pages show: the format's cards meeting the fixed filter and the menu's
        /// choice, sorted; kept until the filter changes or the cache is dropped.
        /// </summary>
        protected virtual List<int> GetFilteringIDList(IFormatBehavior formatBehavior)
        {
            var parameter = new UIBase_CardManager.FilterParameter();
            if (FilterParameter != null)
            {
                parameter.Word = FilterParameter.Word;
                parameter.Favorite = FilterParameter.Favorite;
                parameter.Clans = FilterParameter.Clans;
                parameter.Costs = FilterParameter.Costs;
                parameter.KeyWords = FilterParameter.KeyWords;
            }
            parameter.Own = _filter.Own;
            parameter.Craftable = _filter.Craftable;
            if (_filteredIdListCache == null || parameter != _filteredIdListParameter)
            {
                _filteredIdListParameter = parameter;
                _filteredIdListCache = UIManager.GetInstance().getUIBase_CardManager().SelectAllCardIDInConditionMask(parameter, formatBehavior, null, _isIncludingSpotCard, parameter.Craftable == CardFilters.Craftable.IsCraftable).ToList();
            }
            return _filteredIdListCache;
        }

        public void InvalidateFilteredIdListCache()
        {
            _filteredIdListCache = null;
        }

        /// <summary>Shows a page (clamped to the pages there are), each card with its counts.</summary>
        public void LoadPagingCard(int page, bool isShow)
        {
            List<int> ids = GetFilteringIDList(_formatBehavior);
            MaxPage = Mathf.Max(0, (ids.Count - 1) / PAGE_CARD_NUM);
            CurrentPage = Mathf.Clamp(page, 0, MaxPage);
            PagingList.CreateCards(ids.Skip(CurrentPage * PAGE_CARD_NUM).Take(PAGE_CARD_NUM).ToList(), isShow, true, null, () => OnCreatePagingCard.Call(), UpdateCardInfo, 0f, false);
        }

        //! How many copies of the card are picked (all of them, whatever the selection area's filter shows).
        public int CountCardNumInSelectionArea(int cardId, bool isIgnoreFilter)
        {
            return isIgnoreFilter || SelectionAreaList.IsShown(cardId) ? GetCardNum(cardId) : 0;
        }

        //! Every card shown on the page gets its counts again (after the holdings changed).
        public void AccordCardInfo()
        {
            for (int i = 0; i < PagingList.CountKind; i++)
            {
                UpdateCardInfo(PagingList.FindWithIndex(i));
            }
        }
    }

    /// <summary>
    /// The picked cards of a card screen: the bundle's id-to-count table, one card object per id
    /// under the selection area, the ones the area's filter lets through shown.
    /// </summary>
    public class CardSelectionList
    {
        private readonly Dictionary<int, int> _cardNumDict;
        private readonly Dictionary<int, CardObject> _objects = new Dictionary<int, CardObject>();
        private readonly Transform _parent;
        private readonly IFormatBehavior _formatBehavior;
        private readonly bool _isCacheCard;
        private readonly CardCreator _creator = new CardCreator();
        private UIBase_CardManager.FilterParameter _filterParameter = new UIBase_CardManager.FilterParameter();

        public event Action<CardObject> OnCreateCard;

        public CardSelectionList(Dictionary<int, int> cardNumDict, Transform parent, IFormatBehavior formatBehavior, bool isCacheCard)
        {
            _cardNumDict = cardNumDict;
            _parent = parent;
            _formatBehavior = formatBehavior;
            _isCacheCard = isCacheCard;
        }

        public Dictionary<int, int> DictCardIdNum
        {
            get { return new Dictionary<int, int>(_cardNumDict); }
        }

        public int CountSum
        {
            get { return _cardNumDict.Values.Sum(); }
        }

        public int CountKindNoFilter
        {
            get { return _cardNumDict.Count; }
        }

        public CardObject FindWithCardId(int cardId)
        {
            CardObject card;
            return _cardNumDict.ContainsKey(cardId) && _objects.TryGetValue(cardId, out card) ? card : null;
        }

        public bool IsShown(int cardId)
        {
            CardObject card = FindWithCardId(cardId);
            return card != null && card.CardObj.activeSelf;
        }

        /// <summary>The card's object follows its count: made at the first copy, gone (or hidden when cached) at none.</summary>
        public void Refresh(int cardId)
        {
            int cardNum;
            _cardNumDict.TryGetValue(cardId, out cardNum);
            CardObject card;
            _objects.TryGetValue(cardId, out card);
            if (cardNum <= 0)
            {
                if (card != null && !_isCacheCard)
                {
                    UnityEngine.Object.Destroy(card.CardObj);
                    _objects.Remove(cardId);
                }
                else if (card != null)
                {
                    card.CardObj.SetActive(false);
                }
                return;
            }
            if (card == null)
            {
                card = new CardObject(cardId, _creator.Create(cardId, _parent, _formatBehavior.CardMasterId));
                _objects[cardId] = card;
                OnCreateCard.Call(card);
            }
            card.MainCardNum = cardNum;
            CardListTemplate template = card.CardObj.GetComponent<CardListTemplate>();
            if (template != null)
            {
                template.SetNum(cardNum, 0);
            }
            ApplyFilter(_filterParameter);
        }

        //! Shows the picked cards the filter lets through.
        public void ApplyFilter(UIBase_CardManager.FilterParameter filterParameter)
        {
            _filterParameter = filterParameter;
            var shown = new HashSet<int>(UIManager.GetInstance().getUIBase_CardManager().SelectAllCardIDInConditionMask(filterParameter, _formatBehavior, _cardNumDict.Keys.ToList(), true, false));
            foreach (CardObject card in _objects.Values)
            {
                card.CardObj.SetActive(_cardNumDict.ContainsKey(card.CardId) && shown.Contains(card.CardId));
            }
        }

        //! No card picked any more.
        public void DestroyAll()
        {
            foreach (CardObject card in _objects.Values)
            {
                UnityEngine.Object.Destroy(card.CardObj);
            }
            _objects.Clear();
            _cardNumDict.Clear();
        }
    }
}
