/*
 * Scripts the first chapter's battle as data. CreatePlayerActions builds three per-turn queues of
 * TutorialAction steps and CreateEnemyActions builds two, and the base class takes them turn by
 * turn. Each step is a popup, a play, an attack or a wait, and hooks are attached to it for
 * popups, arrows and the finger on the turn-end button. Both decks hold thirty cards: the scripted
 * cards come first and GOBLIN fills the rest.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// Chapter 1 tutorial: the first battle. The player goes first and learns over three turns to
    /// play a follower, end the turn, attack a follower and attack the leader; the enemy starts
    /// with little life so the third turn wins.
    /// </summary>
    public class Tutorial1BattleMgr : TutorialBattleMgrBase
    {
        private const int GOBLIN = 100011010;
        private const int FIGHTER = 100011020;
        private const int STORM_RIDER = 100011040;

        public Tutorial1BattleMgr(BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        public override void StartOpening(int FirstAttack)
        {
            base.StartOpening(FirstAttack);
            SetupInitialGameState(true, false, 20, 0, 5, 0, 2, 3, 0, 0, 0, 0, 0, 0, 0, false);
        }

        public override int TutorialNumber { get { return (int) Chapter.Chapter1; } }

        protected override int PlayerCharaID { get { return (int) CardBasePrm.ClanType.FOREST; } }

        protected override int EnemyCharaID { get { return (int) CardBasePrm.ClanType.ROYAL; } }

        protected override int EnemyClassID { get { return (int) CardBasePrm.ClanType.ROYAL; } }

        protected override List<int> CreatePlayerDeck()
        {
            // The three cards the script asks the player to play come first; 3 named cards plus 27
            // GOBLIN makes thirty.
            var deck = new List<int> { GOBLIN, FIGHTER, STORM_RIDER };
            deck.AddRange(Enumerable.Repeat(GOBLIN, 27));
            return deck;
        }

        protected override List<int> CreateEnemyDeck()
        {
            // 2 named cards plus 28 GOBLIN makes thirty; these first two are the ones the enemy
            // script plays on its two turns.
            var deck = new List<int> { GOBLIN, FIGHTER };
            deck.AddRange(Enumerable.Repeat(GOBLIN, 28));
            return deck;
        }

        protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
        {
            var turns = new Queue<TutorialSingleTurnActions>();

            var turn1 = new CustomQueue<TutorialAction>();
            var welcome = turn1.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
            // The welcome popup waits for the turn to start. Becoming current only subscribes
            // CreateTutorialPopupVfx to OnAfterPlayerTurnStart, while later popups attach it
            // through OnBecomeCurrentActionFunc.
            welcome.OnBecomeCurrentAction += () => BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            welcome.OnActionSuccess += ShowMenuButton;
            SetUpArrowAnimationEvents(turn1.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, GOBLIN)), true);
            var endTurn1 = turn1.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
            endTurn1.OnBecomeCurrentActionFunc += CreateTutorialPopupVfx;
            // After the end-turn popup, the finger points at the turn-end button, and
            // HideFingerAnimation is hooked to OperateMgr's turn end so that ending the turn
            // removes it.
            endTurn1.OnActionSuccess += () =>
            {
                ShowFingerAnimationOnTurnEndButton();
                OperateMgr.OnTurnEnd += HideFingerAnimation;
            };
            turns.Enqueue(new TutorialSingleTurnActions(turn1.Queue));

            var turn2 = new CustomQueue<TutorialAction>();
            turn2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentAction += () => BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            SetUpArrowAnimationEvents(turn2.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, FIGHTER)), true);
            turn2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentActionFunc += CreateTutorialPopupVfx;
            // The player's GOBLIN attacks the GOBLIN that the enemy script played on its first
            // turn.
            SetUpArrowAnimationEvents(turn2.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, GOBLIN, GOBLIN)), false);
            var waitTurn2 = turn2.Enqueue(new TutorialAction(TutorialAction.ActionType.WAIT));
            SetUpWaitAction(waitTurn2);
            // A wait step closes turn 2, and its success points the finger at the turn-end button.
            waitTurn2.OnActionSuccess += ShowFingerAnimationOnTurnEndButton;
            turns.Enqueue(new TutorialSingleTurnActions(turn2.Queue));

            var turn3 = new CustomQueue<TutorialAction>();
            turn3.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentAction += () => BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            SetUpArrowAnimationEvents(turn3.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, STORM_RIDER)), true);
            // Two leader attacks in a row: first the STORM_RIDER played this turn, then the
            // FIGHTER from turn 2, whose arrow uses the CMN_TUTORIAL_DRAG_2 effect.
            SetUpArrowAnimationEvents(turn3.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, STORM_RIDER, TutorialAction.CLASS_TARGET_ID)), false);
            var finish = turn3.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, FIGHTER, TutorialAction.CLASS_TARGET_ID));
            SetUpArrowAnimationEvents(finish, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
            // Once the last attack succeeds, skipping is turned off and the open dialog is closed,
            // before the after-win popup step.
            finish.OnActionSuccess += DisableSkipAndCloseCurrentDialog;
            SetupStoryAfterWinPopupAction(turn3.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)));
            turns.Enqueue(new TutorialSingleTurnActions(turn3.Queue));
            return turns;
        }

        protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
        {
            // The enemy has two scripted turns of one play each: GOBLIN, which the player's turn 2
            // attack targets, then FIGHTER. No third enemy turn is queued, because the player's
            // third turn ends on the after-win popup.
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
