using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A card the opponent's message reveals (its id at a battle index) takes the place of the card
/// the battle had at that index: the opponent's hand and deck are hidden, so the battle's guess
/// may hold another card there. The guessed card changes places with a card of the revealed id
/// from the deck, or becomes that card when the deck has none.
/// </summary>
public class ReplaceReceivedCard
{
    /// <summary>A card's id and battle index.</summary>
    public class CardIdAndIndex
    {
        public int CardId { get; private set; }

        public int Index { get; private set; }

        public CardIdAndIndex(int cardId, int index)
        {
            CardId = cardId;
            Index = index;
        }
    }

    protected readonly NetworkBattleManagerBase _battleMgr;
    protected readonly CardDataModel _cardData;

    public ReplaceReceivedCard(NetworkBattleManagerBase battleMgr, CardDataModel cardData)
    {
        _battleMgr = battleMgr;
        _cardData = cardData;
    }

    /// <summary>Puts the revealed card in place; returns the card now at the index (null: none there).</summary>
    public virtual BattleCardBase Replace()
    {
        var enemy = _battleMgr.BattleEnemy;
        if (enemy == null || _cardData == null)
            return null;
        if (!_battleMgr.IsReplaceableCard(_cardData.CardId, _cardData.Index))
            return null;
        var cards = enemy.HandCardList.Concat(enemy.DeckCardList).Concat(enemy.InPlayCards);
        var current = cards.FirstOrDefault(c => c.Index == _cardData.Index);
        if (current == null || current.CardId == _cardData.CardId)
            return current;
        var deck = enemy.DeckCardList;
        int deckPos = deck.FindIndex(c => c.CardId == _cardData.CardId);
        if (deckPos < 0 || !enemy.HandCardList.Contains(current))
            return current;
        var revealed = deck[deckPos];
        var hand = enemy.HandCardList;
        int handPos = hand.IndexOf(current);
        revealed.Place = BattleCardBase.CardPlace.Hand;
        current.Place = BattleCardBase.CardPlace.Deck;
        hand[handPos] = revealed;
        deck[deckPos] = current;
        return revealed;
    }
}
