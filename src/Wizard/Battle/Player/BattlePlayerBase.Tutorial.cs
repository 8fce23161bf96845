using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.Player
{
    public partial class BattlePlayerBase
    {
        /// <summary>
        /// The evolve points of the side by who goes first (the second player gets one more).
        /// </summary>
        public void ResetEvolvePoint(bool isFirst)
        {
            EpTotal = isFirst ? 2 : 3;
            Ep = EpTotal;
        }

        /// <summary>
        /// Puts a scripted tutorial side in its starting state: the scripted cards at the top of the
        /// deck in order, exactly the given hand (the cards dealt go back to the deck), the class's
        /// life, the PP and EP and the turns already played (the next turn start adds one turn and
        /// one PP), cards already in the cemetery, rally and buff counts.
        /// </summary>
        public void SetupTutorialState(IList<int> deckTopIds, IList<int> handIds, int life, int ppTotal, int ep,
            int cemeteryCount, int playedTurns, int rallyCount, int buffCount)
        {
            var dealt = _hand.ToList();
            foreach (var card in _hand)
            {
                card.Place = BattleCardBase.CardPlace.Deck;
                _deck.Add(card);
            }
            _hand.Clear();
            var top = new List<BattleCardBase>();
            foreach (int id in deckTopIds ?? new List<int>())
            {
                var card = _deck.FirstOrDefault(c => c.CardId == id && !top.Contains(c));
                if (card != null)
                    top.Add(card);
            }
            var rest = _deck.Where(c => !top.Contains(c)).ToList();
            _deck.Clear();
            _deck.AddRange(top);
            _deck.AddRange(rest);
            // A dealt card the hand names again goes back to it (with its view); else one is made.
            foreach (int id in handIds ?? new List<int>())
                MoveToHand(dealt.FirstOrDefault(c => c.CardId == id && !top.Contains(c) && _deck.Remove(c)) ?? CreateNextIndexCard(id));
            for (int i = 0; i < cemeteryCount && _deck.Count > top.Count; i++)
            {
                var card = _deck[_deck.Count - 1];
                _deck.RemoveAt(_deck.Count - 1);
                card.Place = BattleCardBase.CardPlace.Cemetery;
                _cemetery.Add(card);
            }
            int damage = Class.Life - life;
            if (damage > 0)
                Class.Damage(damage);
            PpTotal = Math.Max(0, Math.Min(PP_MAX, ppTotal) - 1);
            Pp = PpTotal;
            EpTotal = ep;
            Ep = ep;
            Turn = Math.Max(0, playedTurns - 1);
            if (rallyCount > 0)
                AddRallyCount(rallyCount);
            GameBuffCount = buffCount;
        }
    }
}
