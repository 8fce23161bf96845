/*
 * Readies summoned card views for the in-play area when the sequence reaches the InstantVfx step,
 * not when the player is constructed. Each view has its hand info hidden, is attached to the
 * in-play view with unit scale and identity rotation, and is then deactivated. Non-overflow cards
 * are also flagged as hidden and added to the in-play layout. Overflow cards are only attached.
 */
using System.Collections.Generic;
using System.Linq;
using Revengers.Battle;
using Wizard.Battle.Sound;
using Wizard.Battle.View.Preview;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class SummonCardPreperationVfx : SequentialVfxPlayer
    {
        public SummonCardPreperationVfx(BattleCardBase pickCard)
        {
            Register(InstantVfx.Create(() =>
              {
              PrepareCardForSummon(pickCard);
              // The single-card path also builds the card's icon from its skills once the view has
              // been prepared.
              pickCard.BattleCardView.InitializeBattleCardIcon(pickCard, pickCard.Skills);
          }));
        }

        public SummonCardPreperationVfx(IEnumerable<BattleCardBase> summonedCards, IEnumerable<BattleCardBase> overflowCards)
        {
            Register(InstantVfx.Create(() =>
              {
              // Summoned cards go to the layout in one AddCardsToView call, while overflow cards
              // are prepared one by one.
              PrepareCardsForSummon(summonedCards);

              foreach (var card in overflowCards)
              {
                  PrepareCardForSummon(card, isOverflow: true);
              }
          }));
        }

        /// <summary>
        /// With isOverflow true, the card is attached and scaled but is neither flagged hidden nor
        /// added to the in-play layout.
        /// </summary>
        private void PrepareCardForSummon(BattleCardBase pickCard, bool isOverflow = false)
        {
            AttachInPlayView(pickCard);

            pickCard.BattleCardView.GameObject.transform.localScale =
                new Vector3(1, 1, 1); //WARNING: Hardcoded

            if (!isOverflow)
            {
                var battlePlayer = pickCard.SelfBattlePlayer;

                /// <summary>
                /// Magic Line: This is required for the card to <br/>
                /// appear in the in-play view after the orb animation
                /// </summary>
                pickCard.BattleCardView.isHiddenFromInPlayView = true;
                battlePlayer.BattleView.InPlayView.AddCardToView(pickCard.BattleCardView);
            }
        }

        private void PrepareCardsForSummon(IEnumerable<BattleCardBase> cards)
        {
            // This guard is needed because First() below throws on an empty sequence.
            if (!cards.Any()) return;

            foreach (var card in cards)
            {
                AttachInPlayView(card);
            }

            // Every card in the batch is added through the first card's player view, so callers
            // must pass cards from one side only.
            var playerView = cards.First().SelfBattlePlayer.BattleView;
            var cardViews = cards.Select(c => c.BattleCardView).ToList();

            foreach (var card in cards)
            {
                // The hidden flag is set on every view before the batch add, matching the order
                // used in the single-card path.
                card.BattleCardView.isHiddenFromInPlayView = true;
            }
            playerView.InPlayView.AddCardsToView(cardViews);
        }

        private void AttachInPlayView(BattleCardBase card)
        {
            var cardView = card.BattleCardView;
            cardView.HideHandCardInfo();
            cardView.Transform.localScale = Vector3.one;
            card.SelfBattlePlayer.BattleView.InPlayView.AttachCardView(cardView);
            cardView.Transform.rotation = Quaternion.identity;
            // The view stays inactive after attaching, so nothing shows until a later step
            // activates it.
            cardView.GameObject.SetActive(false);
        }
    }
}
