using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

namespace Wizard.DeckCardEdit
{
    /// <summary>
    /// One card shown by a card bundle: the card, its object on screen and the copies shown on it
    /// (held, and spot copies lent).
    /// </summary>
    public class CardObject
    {
        public int CardId { get; private set; }
        public GameObject CardObj { get; set; }
        public int MainCardNum { get; set; }
        public int SubCardNum { get; set; }

        public CardObject(int cardId, GameObject obj = null)
        {
            CardId = cardId;
            CardObj = obj;
        }

        /// <summary>
        /// The card destruction screen's look of a card on the page: the copies left to pick, greyed
        /// when none is left or the card cannot be destroyed now (in maintenance, lent spot copies only).
        /// </summary>
        public void UpdateCardInfoDestruct(GameObject cardInfoOriginal, int possessionCardNum, int selectionCardNum, bool isMaintenanceCard, bool isSpotCardOnly)
        {
            MainCardNum = possessionCardNum - selectionCardNum;
            CardListTemplate template = CardObj != null ? CardObj.GetComponent<CardListTemplate>() : null;
            if (template == null)
            {
                return;
            }
            template.SetNum(MainCardNum, 0);
            if (MainCardNum <= 0 || isMaintenanceCard || isSpotCardOnly)
            {
                template.AttachGrayShader();
            }
            else
            {
                template.AttachShaders(CardMaster.CardMasterId.Default);
            }
        }

        //! The card's picture back on its own material (after a greyed or highlighted look).
        public void ResetMaterial()
        {
            if (CardObj == null)
            {
                return;
            }
            foreach (UIWidget widget in CardObj.GetComponentsInChildren<UIWidget>(true))
            {
                widget.color = Color.white;
            }
        }
    }

    /// <summary>
    /// A set of cards being put together on a card screen (a deck being edited, cards picked to
    /// destroy): card id to count, with the limits of the format.
    /// </summary>
    public abstract partial class CardBundleControllerBase
    {
        protected readonly Dictionary<int, int> _cardNumDict = new Dictionary<int, int>();
        protected IFormatBehavior _formatBehavior;

        public bool IsReady { get; protected set; } = true;

        public UIBase_CardManager.FilterParameter FilterParameter { get; set; }

        public IFormatBehavior FormatBehavior
        {
            get { return _formatBehavior; }
        }

        public int TotalCardNum
        {
            get { return _cardNumDict.Values.Sum(); }
        }

        public int GetCardNum(int cardId)
        {
            int cardNum;
            return _cardNumDict.TryGetValue(cardId, out cardNum) ? cardNum : 0;
        }

        public Dictionary<int, int> CloneCardNumDict()
        {
            return new Dictionary<int, int>(_cardNumDict);
        }

        /// <summary>The cards, each id as many times as its count, in id order.</summary>
        public List<int> GetCardIdList()
        {
            var list = new List<int>();
            foreach (KeyValuePair<int, int> pair in _cardNumDict.OrderBy(p => p.Key))
            {
                for (int i = 0; i < pair.Value; i++)
                {
                    list.Add(pair.Key);
                }
            }
            return list;
        }

        /// <summary>Adds one copy of the card; gives the new count, or -1 when a limit refuses it.</summary>
        public virtual int InsertToSelectionArea(CardObject card)
        {
            if (!CanInsert(card.CardId))
            {
                return -1;
            }
            int cardNum = GetCardNum(card.CardId) + 1;
            _cardNumDict[card.CardId] = cardNum;
            SelectionAreaList?.Refresh(card.CardId);
            UpdateCardInfo(card);
            return cardNum;
        }

        /// <summary>Takes one copy of the card out; gives the new count, or -1 when there is none.</summary>
        public virtual int RemoveFromSelectionArea(CardObject card)
        {
            int cardNum = GetCardNum(card.CardId);
            if (cardNum <= 0)
            {
                return -1;
            }
            cardNum--;
            if (cardNum == 0)
            {
                _cardNumDict.Remove(card.CardId);
            }
            else
            {
                _cardNumDict[card.CardId] = cardNum;
            }
            SelectionAreaList?.Refresh(card.CardId);
            UpdateCardInfo(card);
            return cardNum;
        }

        //! Whether one more copy may go in; the paging bundles take every copy the player holds.
        protected virtual bool CanInsert(int cardId)
        {
            return GetCardNum(cardId) < _formatBehavior.GetPossessionCardNum(cardId, _isSelectableSpotCard);
        }

        /// <summary>Redraws what the screen shows of the card; nothing without a card object.</summary>
        protected virtual void UpdateCardInfo(CardObject card)
        {
        }
    }

    /// <summary>
    /// The deck being edited: its cards within the format's limits (total, copies of one card,
    /// copies owned) and saving it through deck/update.
    /// </summary>
    public class CardBundleController : CardBundleControllerBase
    {
        public DeckData Deck { get; private set; }
        public bool CanUseNonPossessionCard { get; set; }

        public CardBundleController(DeckData deck, IFormatBehavior formatBehavior)
        {
            Deck = deck;
            _formatBehavior = formatBehavior;
            foreach (int cardId in deck.GetCardIdList())
            {
                _cardNumDict[cardId] = GetCardNum(cardId) + 1;
            }
        }

        public bool IsSavable
        {
            get { return TotalCardNum <= _formatBehavior.DeckSavableCardNumMax; }
        }

        protected override bool CanInsert(int cardId)
        {
            if (TotalCardNum >= _formatBehavior.DeckSavableCardNumMax)
            {
                return false;
            }
            int cardNum = GetCardNum(cardId);
            if (cardNum >= _formatBehavior.DeckSameKindCardNumMax)
            {
                return false;
            }
            return CanUseNonPossessionCard || cardNum < _formatBehavior.GetPossessionCardNum(cardId, true);
        }

        /// <summary>
        /// Saves the cards to the deck on the server; onFinish is told whether it went through.
        /// The format's own save (conventions) is used where it has one.
        /// </summary>
        public IEnumerator<object> Save(string deckName, Action<bool> onFinish)
        {
            if (_formatBehavior.DeckSaveFunc != null)
            {
                _formatBehavior.DeckSaveFunc(this);
                onFinish?.Invoke(true);
                yield break;
            }
            DeckUpdateTask task = CreateUpdateTask(deckName);
            bool? success = null;
            IEnumerator connect = Cute.Toolbox.NetworkManager.Connect(task, (Cute.NetworkTask.ResultCode code) => success = true, (Cute.NetworkTask.ResultCode code) => success = false, (int code) => success = false);
            while (connect.MoveNext())
            {
                yield return connect.Current;
            }
            while (!success.HasValue)
            {
                yield return null;
            }
            if (success.Value)
            {
                Deck.SetCardIdList(GetCardIdList());
                Deck.SetDeckName(deckName);
            }
            onFinish?.Invoke(success.Value);
        }

        /// <summary>The deck/update request for the cards as they stand.</summary>
        public DeckUpdateTask CreateUpdateTask(string deckName)
        {
            var task = new DeckUpdateTask();
            int[] cards = GetCardIdList().ToArray();
            if (_formatBehavior.UseSubClass)
            {
                task.SetParameterWithSubClass(Deck.GetDeckID(), Deck.GetDeckClassID(), Deck.GetDeckSubClassID(), Deck.GetSkinId(), false, new int[0], Deck.GetDeckSleeveID(), deckName, false, cards, Deck.Format);
            }
            else
            {
                task.SetParameter(Deck.GetDeckID(), Deck.GetDeckClassID(), Deck.GetSkinId(), false, new int[0], Deck.GetDeckSleeveID(), deckName, false, cards, Deck.Format, null);
            }
            return task;
        }
    }
}
