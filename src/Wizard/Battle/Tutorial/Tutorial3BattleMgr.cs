/*
 * Scripts the mulligan chapter with the player going second. Its touch control is replaced by a
 * mulligan-aware one that is gated on whether a popup step is pending. Only the first two player
 * turns and the first two enemy turns are queued, and nothing follows the second player turn's
 * closing popup. Both thirty-card decks list the scripted cards first, then fixed runs of other
 * cards.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// Chapter 3 tutorial: a whole battle with the mulligan. The player goes second; its first two
    /// turns are scripted (a rush follower clears the enemy's follower), then the computer plays
    /// the enemy on its own and the battle is played out freely.
    /// </summary>
    public class Tutorial3BattleMgr : TutorialBattleMgrBase
    {
        private const int GOBLIN = 100011010;
        private const int FIGHTER = 100011020;
        private const int CHARGING_BOAR = 100111070;

        public Tutorial3BattleMgr(BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
            // The lesson with the mulligan: the player may play, attack and evolve unless a popup step is to be read.
            TouchControl = new TutorialWithMulliganTouchControl(this, _battleCamera, _backGround, () => !IsActionTypeExecutable(TutorialAction.ActionType.POPUP));
            // OperateMgr is handed the control just assigned, so both use the same
            // TutorialWithMulliganTouchControl instance.
            OperateMgr.SetTouchControl(TouchControl);
        }

        public override void StartOpening(int FirstAttack)
        {
            base.StartOpening(FirstAttack);
            SetupInitialGameState(false, false, 20, 0, 20, 0, 3, 2, 0, 0, 0, 0, 0, 0, 0, true);
        }

        public override int TutorialNumber { get { return (int) Chapter.Chapter3; } }

        protected override int PlayerCharaID { get { return (int) CardBasePrm.ClanType.FOREST; } }

        protected override int EnemyCharaID { get { return (int) CardBasePrm.ClanType.ROYAL; } }

        protected override int EnemyClassID { get { return (int) CardBasePrm.ClanType.ROYAL; } }

        /// <summary>
        /// With the player second, the enemy's scripted GOBLIN turn comes before the player's first
        /// turn.
        /// </summary>
        protected override bool IsPlayerFirst { get { return false; } }

        protected override List<int> CreatePlayerDeck()
        {
            // Seven named cards first, then 6 + 6 + 5 + 6 = 23 more, thirty in all.
            var deck = new List<int> { GOBLIN, CHARGING_BOAR, 100111010, 100111020, 100011040, 100111030, 100011030 };
            deck.AddRange(Enumerable.Repeat(100111010, 6));
            deck.AddRange(Enumerable.Repeat(100011060, 6));
            deck.AddRange(Enumerable.Repeat(100111070, 5));
            deck.AddRange(Enumerable.Repeat(100011040, 6));
            return deck;
        }

        protected override List<int> CreateEnemyDeck()
        {
            // Five named cards, then 6 + 6 + 6 + 7 = 25 more, thirty in all; GOBLIN and FIGHTER
            // lead because the enemy script plays them.
            var deck = new List<int> { GOBLIN, FIGHTER, 100211010, 100211020, 100211030 };
            deck.AddRange(Enumerable.Repeat(100211010, 6));
            deck.AddRange(Enumerable.Repeat(100011050, 6));
            deck.AddRange(Enumerable.Repeat(100211030, 6));
            deck.AddRange(Enumerable.Repeat(100011030, 7));
            return deck;
        }

        protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
        {
            var turns = new Queue<TutorialSingleTurnActions>();

            var turn1 = new CustomQueue<TutorialAction>();
            turn1.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentAction += () => BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            SetUpArrowAnimationEvents(turn1.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, GOBLIN)), true);
            // Turn 1 ends on a wait step. Its success points the finger at the turn-end button and
            // hooks HideFingerAnimation to OperateMgr's turn end.
            var endTurn1 = turn1.Enqueue(new TutorialAction(TutorialAction.ActionType.WAIT));
            SetUpWaitAction(endTurn1);
            endTurn1.OnActionSuccess += () =>
            {
                ShowFingerAnimationOnTurnEndButton();
                OperateMgr.OnTurnEnd += HideFingerAnimation;
            };
            turns.Enqueue(new TutorialSingleTurnActions(turn1.Queue));

            var turn2 = new CustomQueue<TutorialAction>();
            turn2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentAction += () => BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            SetUpArrowAnimationEvents(turn2.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, CHARGING_BOAR)), true);
            // The boar attacks the enemy's GOBLIN, and then the player's own GOBLIN from turn 1
            // attacks the leader.
            SetUpArrowAnimationEvents(turn2.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, CHARGING_BOAR, GOBLIN)), false);
            SetUpArrowAnimationEvents(turn2.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, GOBLIN, TutorialAction.CLASS_TARGET_ID)), false);
            // On success, this closing popup turns skipping off and closes the dialog; no step is
            // queued after it for any later turn.
            var free = turn2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
            free.OnBecomeCurrentActionFunc += CreateTutorialPopupVfx;
            free.OnActionSuccess += DisableSkipAndCloseCurrentDialog;
            turns.Enqueue(new TutorialSingleTurnActions(turn2.Queue));
            return turns;
        }

        protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
        {
            var turns = new Queue<TutorialSingleTurnActions>();
            var turn1 = new CustomQueue<TutorialAction>();
            turn1.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, GOBLIN));
            turns.Enqueue(new TutorialSingleTurnActions(turn1.Queue));
            var turn2 = new CustomQueue<TutorialAction>();
            turn2.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, FIGHTER));
            turns.Enqueue(new TutorialSingleTurnActions(turn2.Queue));
            return turns;
        }
    }
}
