/*
 * Declares the events a side raises, and the raisers that fire them after checking for a
 * subscriber. The rules' raisers keep per-turn state. CallOnTurnStart zeroes the turn's draw
 * count, which CallOnDrawCards adds to. CallOnPlayCard and CallOnPlayComplete set and clear
 * CardOnPlay, and CallOnShortageDeck sets IsShortageDeck. Where handlers return effects,
 * CallSkillHandlers runs each with the same skill processor and chains the results. The three
 * leave raisers share CallOnLeave, which reports a discard first when the card left from the hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Player
{
    /// <summary>
    /// The events of a side that the battle's recorders (replay, recovery) and network managers
    /// follow. The rules raise them where they do the thing (turns, draws, plays, damage, cards
    /// leaving); the others are raised by the skills that do it.
    /// </summary>
    public partial class BattlePlayerBase
    {
        // ---- turns ----
        public event Action OnTurnStartStart;
        /// <summary>
        /// CallOnTurnStart runs these handlers through CallSkillHandlers and returns their effects
        /// chained.
        /// </summary>
        public event Func<SkillProcessor, VfxBase> OnTurnStartBeforeDraw;
        /// <summary>
        /// Handlers of this and OnShortageDeck take no processor; their raisers pass them to
        /// CallHandlers.
        /// </summary>
        public event Func<VfxBase> OnTurnStartFinish;
        public event Action OnTurnEndStart;
        public event Func<SkillProcessor, VfxBase> OnTurnEnd;
        public event Action OnPostTurnEndComplete;
        public event Func<VfxBase> OnShortageDeck;

        // ---- mulligan ----
        public event Action<BattlePlayerBase, List<BattleCardBase>> OnMulliganStart;
        public event Action<List<BattleCardBase>> OnMulliganEndForReplay;

        // ---- set-up ----
        public event Action<BattleCardBase> OnSetupCardEvent;
        public event Action<ClassBattleCardBase> OnSetupClassEvent;

        // ---- play points ----
        public event Action<int, int, bool, BattleCardBase, bool> OnAddPpTotal;
        public event Action<int, bool, BattleCardBase> OnAddPp;
        public event Action<BattleCardBase, int, bool, bool> OnEpModifier;

        // ---- cards coming ----
        public event Action<int, int, List<BattleCardBase>, BattlePlayerBase, bool> OnDrawCards;
        public event Action<BattleCardBase, List<BattleCardBase>, List<BattleCardBase>, bool, bool, bool> OnTokenDrawCards;
        public event Action<BattleCardBase, List<BattleCardBase>, bool> OnCreateReservedCards;
        public event Action<BattleCardBase, List<BattleCardBase>, bool, bool, bool> OnUpdateDeck;
        public event Action<int, int, bool> OnIndexChange;
        /// <summary>
        /// The raisers skip empty summons. CallOnSummonCards needs one summoned card;
        /// CallOnSummonTokenCards needs one summoned or overflowed card.
        /// </summary>
        public event Action<BattleCardBase, List<BattleCardBase>, List<BattleCardBase>, bool, bool, bool, bool, bool> OnSummonTokenCards;
        public event Action<BattleCardBase, List<BattleCardBase>, bool, bool, bool, bool> OnSummonCards;
        public event Action<BattleCardBase, BattleCardBase, bool> OnPlayCard;
        public event Action OnPlayComplete;
        public event Action<SkillCollectionBase.WhenPlayEffectType, BattleCardBase, bool> OnWhenPlayEffect;
        public event Action<BattleCardBase> OnOpenCard;

        // ---- parameters ----
        public event Action<BattleCardBase, List<BattleCardBase>, List<int>, List<int>, List<bool>, bool, bool, bool> OnCostChange;
        public event Action<List<SkillBase.BuffInfoContainer>, bool, bool> OnRemoveCostChange;
        public event Action OnPowerDownStart;
        public event Action<BattleCardBase, List<BattleCardBase>, int, int, int, bool> OnPowerDown;
        public event Action<List<Skill_powerup.PowerUpModifierContainer>> OnDeprivePowerUp;
        public event Action<List<SkillBase.BuffInfoContainer>> OnDeprivePowerDown;
        public event Action<BattleCardBase, List<BattleCardBase>, int> OnChantCountChange;
        public event Action<BattleCardBase, int, bool> OnChangeWhiteRitualStack;
        public event Action<BattleCardBase, SkillProcessor, int, bool> OnNecromance;
        public event Action<BattleCardBase, List<BattleCardBase>, int> OnChangeMaxAttackableCount;

        // ---- damage and healing ----
        public event Action<int> OnDrain;
        public event Action<BattleCardBase> OnSkillDamageStart;
        /// <summary>
        /// CallOnDamage passes the one damaged card as both lists, with a single DamageResult whose
        /// flag reads card.Life at the time of the call.
        /// </summary>
        public event Action<List<BattleCardBase>, List<BattleCardBase>, List<BattleCardBase.DamageResult>> OnDamage;
        public event Action<BattleCardBase, List<BattleCardBase>, List<int>> OnHeal;

        // ---- cards leaving ----
        public event Action<List<BattleCardBase>> OnDiscard;
        public event Action OnStartLeaveCard;
        /// <summary>
        /// CallOnDestroyed may report a discard first; CallOnBanished and CallOnReturned pass false
        /// for wasInHand, so they report none.
        /// </summary>
        public event Action<BattleCardBase> OnDestroy;
        public event Action<BattleCardBase> OnPlayVoiceOnDeath;
        public event Action<BattleCardBase, bool, bool> OnSkillDestroyOrBanish;
        public event Action<BattleCardBase> OnBanish;
        public event Action<BattleCardBase> OnReturn;
        public event Action OnSkillReturn;
        public event Action<bool> OnClearDestroyedCardList;

        // ---- evolving and changing ----
        public event Action<BattleCardBase, List<BattleCardBase>> OnBeforeSkillEvolve;
        public event Action<BattleCardBase> OnEvolveMeWhenAttack;
        public event Action<List<BattleCardBase>> OnAfterSkillEvolve;
        public event Action<BattleCardBase, List<BattleCardBase>, int> OnMetamorphose;
        public event Action<int> OnFusionMetamorphose;
        public event Action<BattleCardBase, SkillBase> OnGeton;
        public event Action<List<BattleCardBase>, List<BattleCardBase>, SkillBase> OnGetoff;
        public event Action<BattleCardBase, List<BattleCardBase>, BattleCardBase> OnUnite;

        // ---- the record itself ----
        public event Action<NetworkBattleReceiver.ReplayOperationType> OnRemoveLatestOperationJsonData;
        public event Action<ClassCharaPrm.EmotionType, bool> OnEmotion;

        /// <summary>The deck ran out in this battle.</summary>
        public bool IsShortageDeck { get; private set; }

        /// <summary>
        /// Cards drawn in the current turn: zeroed in CallOnTurnStart, raised by each
        /// CallOnDrawCards.
        /// </summary>
        private int _turnDrawCount;

        // =============================
        // Raised by the rules
        // =============================

        private void CallOnSetupCards()
        {
            // Class is reported first, then each card in _deck in list order; hand and play cards
            // are not reported here.
            if (OnSetupClassEvent != null)
                OnSetupClassEvent(Class);
            if (OnSetupCardEvent != null)
                foreach (var card in _deck)
                    OnSetupCardEvent(card);
        }

        private VfxBase CallOnTurnStart(SkillProcessor processor)
        {
            // Zeroed first, so the turn's first OnDrawCards reports from 0.
            _turnDrawCount = 0;
            // OnTurnStartStart and the PP report both come before the skill handlers. PpTotal 4
            // reports 5; once PpTotal equals PP_MAX the report stays PP_MAX, though the first
            // argument is still 1.
            if (OnTurnStartStart != null)
                OnTurnStartStart();
            // The PP maximum grows by one and the PP refills to it (TurnStart's SetPpTotal).
            if (OnAddPpTotal != null)
                OnAddPpTotal(1, Math.Min(PpTotal + 1, PP_MAX), IsPlayer, null, false);
            // With no OnTurnStartBeforeDraw handler the result is NullVfx.
            return CallSkillHandlers(OnTurnStartBeforeDraw, processor);
        }

        private VfxBase CallOnTurnStartFinish()
        {
            return CallHandlers(OnTurnStartFinish);
        }

        /// <summary>
        /// OnTurnEndStart fires first, then the turn-end handlers run with the processor.
        /// OnPostTurnEndComplete fires after they have run but before their chained effect is
        /// returned to the caller.
        /// </summary>
        private VfxBase CallOnTurnEnd(SkillProcessor processor)
        {
            if (OnTurnEndStart != null)
                OnTurnEndStart();
            var vfx = CallSkillHandlers(OnTurnEnd, processor);
            if (OnPostTurnEndComplete != null)
                OnPostTurnEndComplete();
            return vfx;
        }

        /// <summary>The side's first hand is dealt: its mulligan starts with it.</summary>
        public void CallOnMulliganStart(List<BattleCardBase> hand)
        {
            // The list is passed on as given; MulliganPhase.Setup hands in a ToList copy of the
            // hand.
            if (OnMulliganStart != null)
                OnMulliganStart(this, hand);
        }

        private void CallOnMulligan(List<BattleCardBase> after)
        {
            // The list given to CallOnMulligan goes to the replay event unchanged.
            if (OnMulliganEndForReplay != null)
                OnMulliganEndForReplay(after);
        }

        private void CallOnDrawCards(List<BattleCardBase> drawn)
        {
            int before = _turnDrawCount;
            _turnDrawCount += drawn.Count;
            // The count grows even when no one listens, so later draws in the turn still report
            // the right range. An empty draw adds nothing and raises nothing.
            if (OnDrawCards != null && drawn.Count > 0)
                OnDrawCards(before, _turnDrawCount, drawn, this, false);
        }

        private VfxBase CallOnShortageDeck()
        {
            // Set before the handlers run, so they already read IsShortageDeck as true.
            IsShortageDeck = true;
            return CallHandlers(OnShortageDeck);
        }

        private void CallOnPlayCard(BattleCardBase handCard, BattleCardBase card)
        {
            // CardOnPlay is set before OnPlayCard fires, so its handlers already see the played
            // card; the raiser passes false for the flag.
            CardOnPlay = card;
            if (OnPlayCard != null)
                OnPlayCard(handCard, card, false);
        }

        private void CallOnPlayComplete()
        {
            // Cleared before OnPlayComplete fires, so its handlers see no card on play.
            CardOnPlay = null;
            if (OnPlayComplete != null)
                OnPlayComplete();
        }

        private void CallOnSummonCards(BattleCardBase owner, List<BattleCardBase> summoned)
        {
            if (OnSummonCards != null && summoned.Count > 0)
                OnSummonCards(owner, summoned, IsPlayer, false, false, false);
        }

        /// <summary>A summon of a list (tokens): what took a place and what overflowed; its caller shows it.</summary>
        private void CallOnSummonTokenCards(BattleCardBase owner, List<BattleCardBase> summoned, List<BattleCardBase> overflowed, bool isIgnoreVoice, bool isRandomVoice)
        {
            // A summon whose cards all overflowed is still reported, with an empty summoned list.
            if (OnSummonTokenCards != null && summoned.Count + overflowed.Count > 0)
                OnSummonTokenCards(owner, summoned, overflowed, IsPlayer, false, isIgnoreVoice, isRandomVoice, false);
        }

        private void CallOnDamage(BattleCardBase card, int damage)
        {
            if (OnDamage != null)
            {
                // The same list object is passed as both target lists.
                var targets = new List<BattleCardBase> { card };
                // The dead flag reads Life when this runs. A card at 3 life hit for 3 reports true
                // only if its life was already lowered to 0 before the call.
                OnDamage(targets, targets, new List<BattleCardBase.DamageResult> { new BattleCardBase.DamageResult(damage, card.Life <= 0) });
            }
        }

        private void CallOnLeave(BattleCardBase card, bool wasInHand, Action<BattleCardBase> handlers)
        {
            // The discard is reported before the leave's own event, so handlers see the card leave
            // the hand first.
            if (wasInHand && OnDiscard != null)
                OnDiscard(new List<BattleCardBase> { card });
            if (handlers != null)
                handlers(card);
        }

        private void CallOnDestroyed(BattleCardBase card, bool wasInHand)
        {
            CallOnLeave(card, wasInHand, OnDestroy);
        }

        private void CallOnBanished(BattleCardBase card)
        {
            CallOnLeave(card, false, OnBanish);
        }

        private void CallOnReturned(BattleCardBase card)
        {
            CallOnLeave(card, false, OnReturn);
        }

        // =============================
        // Raised by the network skills, for the replay record
        // =============================

        /// <summary>A skill changed this side's BP by value (reported before the change).</summary>
        public void CallOnAddBp(int value, BattleCardBase ownerCard)
        {
            // Passes IsPlayer, so the event tells which side's BP changes.
            if (OnAddBp != null)
                OnAddBp(value, IsPlayer, ownerCard);
        }

        /// <summary>A skill of ownerCard starts dealing damage (reported before the damage).</summary>
        public void CallOnSkillDamageStart(BattleCardBase ownerCard)
        {
            if (OnSkillDamageStart != null)
                OnSkillDamageStart(ownerCard);
        }

        public void CallOnSkillDestroyOrBanish(BattleCardBase ownerCard, bool isBurialRite, bool isBounce)
        {
            // isBurialRite and isBounce are passed through as the calling skill gives them.
            if (OnSkillDestroyOrBanish != null)
                OnSkillDestroyOrBanish(ownerCard, isBurialRite, isBounce);
        }

        /// <summary>
        /// The side flag is the caller's, not this side's IsPlayer.
        /// </summary>
        public void CallOnClearDestroyedCardList(bool isPlayer)
        {
            if (OnClearDestroyedCardList != null)
                OnClearDestroyedCardList(isPlayer);
        }

        public void CallOnPowerDownStart()
        {
            if (OnPowerDownStart != null)
                OnPowerDownStart();
        }

        /// <summary>A power down on targets: the attack, life and max life changes, or with isSet the values set.</summary>
        public void CallOnPowerDown(BattleCardBase ownerCard, List<BattleCardBase> targets, int offense, int life, int maxLife, bool isSet)
        {
            // With isSet false the three numbers are changes; with true they are the values set.
            if (OnPowerDown != null)
                OnPowerDown(ownerCard, targets, offense, life, maxLife, isSet);
        }

        public void CallOnDeprivePowerDown(List<SkillBase.BuffInfoContainer> containers)
        {
            if (OnDeprivePowerDown != null)
                OnDeprivePowerDown(containers);
        }

        /// <summary>The last recorded operation of the type is dropped (it turned out to do nothing).</summary>
        public void CallOnRemoveLatestOperationJsonData(NetworkBattleReceiver.ReplayOperationType type)
        {
            // Passes the type on, so the handler can drop the last recorded operation of that
            // type.
            if (OnRemoveLatestOperationJsonData != null)
                OnRemoveLatestOperationJsonData(type);
        }

        private static VfxBase CallSkillHandlers(Func<SkillProcessor, VfxBase> handlers, SkillProcessor processor)
        {
            if (handlers == null)
                return NullVfx.GetInstance();
            // Each handler runs in subscription order with the same processor. ToList calls them
            // all now rather than when the chain plays, and VfxChain.Of joins their effects.
            return VfxChain.Of(handlers.GetInvocationList().Cast<Func<SkillProcessor, VfxBase>>().Select(h => h(processor)).ToList());
        }
    }
}
