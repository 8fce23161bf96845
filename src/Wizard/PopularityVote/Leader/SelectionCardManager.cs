/*
 * Owns one 2D card object per candidate and lends them to pages. BorrowCards returns the existing
 * objects for the given infos and records them as lent; returning a card reparents it under a
 * hidden pool. CreateCardsCoroutine creates the cards once through LeaderVoteUtility, which also
 * reports the assets it loaded, and those are released when this component is destroyed. Lookups
 * compare CardInfo with == against the infos passed at creation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.PopularityVote.Leader
{
    public class SelectionCardManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject _cardPool;
        /// <summary>
        /// Null until card creation finishes; UnloadAssets checks for that.
        /// </summary>
        private List<string> _loadedAssets;
        private CardWithInfo[] _allCards;
        /// <summary>
        /// Cards currently taken out by callers; ReturnCard removes them.
        /// </summary>
        private readonly List<CardWithInfo> _lentCards = new List<CardWithInfo>();

        private void OnDestroy()
        {
            UnloadAssets();
        }

        private void Awake()
        {
            // The pool is hidden so parked cards are not drawn.
            _cardPool.gameObject.SetActive(false);
        }

        private void UnloadAssets()
        {
            if (_loadedAssets == null)
            {
                return;
            }
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadedAssets);
            _loadedAssets.Clear();
        }

        /// <summary>
        /// カードを生成
        /// </summary>
        public IEnumerator CreateCardsCoroutine(
            IEnumerable<CardInfo> cardInfos,
            bool isPremiumCard,
            Action<CardListTemplate> cardClickCallback)
        {
            yield return LeaderVoteUtility.Create2dCardsCoroutine(
                cardInfos,
                isPremiumCard,
                0.8f,
                cardClickCallback,
                (cards, assets) =>
                {
                    // Pairs each info with the card at the same index, relying on the created
                    // array following cardInfos order.
                    _allCards = cardInfos.Select((x, index) => new CardWithInfo(x, cards[index])).ToArray();
                    _loadedAssets = assets;
                    // 全てのカードを予約してから返却しないと、使用するカードの順番が入れ替わる
                    BorrowCards(cardInfos);
                    // Borrowing all cards and then returning all reparents every card into the
                    // pool in cardInfos order.
                    ReturnAllCards();
                });
        }

        /// <summary>
        /// カードを予約する
        /// </summary>
        public List<CardWithInfo> BorrowCards(IEnumerable<CardInfo> cardInfos)
        {
            var cards = new List<CardWithInfo>();
            foreach (var cardInfo in cardInfos)
            {
                // Single throws if an info has no card or matches more than one.
                var card = _allCards.Single(x => x.CardInfo == cardInfo);
                cards.Add(card);
            }
            _lentCards.AddRange(cards);
            return cards;
        }

        /// <summary>
        /// 予約した全カードを返却
        /// </summary>
        public void ReturnAllCards()
        {
            // Iterates over a copy because ReturnCard removes entries from _lentCards.
            foreach (var card in new List<CardWithInfo>(_lentCards))
            {
                ReturnCard(card);
            }
        }

        /// <summary>
        /// 指定したカードを返却
        /// </summary>
        public void ReturnCards(IEnumerable<CardWithInfo> cardInfos)
        {
            foreach (var cardInfo in cardInfos)
            {
                ReturnCard(cardInfo);
            }
        }

        /// <summary>
        /// 指定したカードを返却
        /// </summary>
        public void ReturnCard(CardWithInfo card)
        {
            // Removing a card that is not in _lentCards leaves the list unchanged.
            LeaderVoteUtility.SetParent(card.Card.transform, _cardPool.transform);
            _lentCards.Remove(card);
        }
    }
}
