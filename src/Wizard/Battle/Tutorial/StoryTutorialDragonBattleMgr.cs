/*
 * Scripts a fixed two-turn tutorial battle in which IsPlayerFirst returns false. The scripts fit
 * that order: the enemy's first turn plays the card the player attacks on the player's first turn.
 * The class sets 30-card decks, a one-card opening hand for each side and the starting state, then
 * builds per-turn queues of TutorialAction steps. Player steps carry hooks for popups, arrows,
 * waits and two evolve chains. Enemy steps are only plays. Every player attack or selection names
 * a card the enemy script has put on the board by then.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UIBattle;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Tutorial
{
	public class StoryTutorialDragonBattleMgr : TutorialBattleMgrBase
	{
		public StoryTutorialDragonBattleMgr(BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
		{
		}

		public override void StartOpening(int FirstAttack)
		{
			base.StartOpening(FirstAttack);
			// This runs after base.StartOpening. Each argument's meaning comes from the parameter
			// order of SetupInitialGameState.
			SetupInitialGameState(false, false, 20, 5, 20, 5, 2, 0, 0, 0, 5, 5, 0, 0, 0, false);
		}

        #region Overrides of TutorialBattleMgrBase

        public override int TutorialNumber
        {
            get { return 7; }
        }
        protected override int PlayerCharaID
        {
            get { return 4; }
        }

        protected override int EnemyCharaID
        {
            get { return 500010; }
        }

        protected override int EnemyClassID
        {
            get { return 4; }
        }

        /// <summary>
        /// The enemy script's first turn is built as the opening turn of the battle, before any
        /// player step.
        /// </summary>
        protected override bool IsPlayerFirst { get { return false; } }

        protected override void ReportSuccessfulActionToServer()
        {
        }


        protected override List<int> CreatePlayerDeck()
        {
            var deck = new List<int>()
            {
                100411010,
                100421010
            };
            // 2 + 28 = 30 cards. The two listed ids are the first card played on each of the
            // player's turns.
            deck.AddRange(Enumerable.Repeat(100011010, 28));

            return deck;
        }

        protected override List<int> CreateEnemyDeck()
        {
            var deck = new List<int>()
            {
                101011010,
                101021020
            };
            // 2 + 28 = 30 cards. Both listed ids are played on the enemy's second turn.
            deck.AddRange(Enumerable.Repeat(100011010, 28));

            return deck;
        }

        protected override List<int> CreateInitialPlayerHand()
        {
            // 100414010 is the second card played on the player's first turn.
            return new List<int>()
            {
                100414010
            };
        }
        protected override List<int> CreateInitialEnemyHand()
        {
            // The enemy plays this card on its first turn, and the player's first attack targets
            // it.
            return new List<int>()
            {
                100011050
            };
        }

        protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
        {
            // Each turn's steps are stored in enqueue order, so the order of the Enqueue calls is
            // the order of the lesson.
            var storedTurns = new Queue<TutorialSingleTurnActions>();

            #region 1stTurn
            var turn1QueueCreater = new CustomQueue<TutorialAction>();

            var turn1Action1 = turn1QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
            // The popup is deferred: becoming current only subscribes CreateTutorialPopupVfx to
            // the turn-start event.
            turn1Action1.OnBecomeCurrentAction += () => BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            turn1Action1.OnActionSuccess += () => ShowMenuButton();
            var turn1Action2 = turn1QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100411010));
            SetUpArrowAnimationEvents(turn1Action2, true);

            var turn1Action3 = turn1QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
            // This popup, like the later mid-turn ones, is created as soon as its step becomes
            // current.
            turn1Action3.OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();

            var turn1Action4 = turn1QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100414010));
            SetUpArrowAnimationEvents(turn1Action4, true);

            var turn1Action5 = turn1QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
            turn1Action5.OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();

			// Adds the evolve steps for 100411010 to turn 1's queue after the third popup. The
			// same card attacks below and makes the final attack on turn 2.
			SetupEvolveFromDetailPanelEventChain(turn1QueueCreater,100411010);
			
            var turn1Action12Wait = turn1QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.WAIT));
            SetUpWaitAction(turn1Action12Wait);
            // 100411010 attacks 100011050, the card the enemy played on its first turn.
            var turn1Action12Attack = turn1QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, 100411010, 100011050));
            SetUpArrowAnimationEvents(turn1Action12Attack, false);

            var turn1Action11WaitForAttackToEnd = turn1QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.WAIT));
	        SetUpWaitAction(turn1Action11WaitForAttackToEnd);

			// The end-turn finger appears only after the wait following the attack succeeds, and
			// it is hidden again on OperateMgr.OnTurnEnd.
			turn1Action11WaitForAttackToEnd.OnActionSuccess += () =>
	        {
		        ShowFingerAnimationOnTurnEndButton();
		        OperateMgr.OnTurnEnd += HideFingerAnimation;
	        };
            var turn1Actions = turn1QueueCreater.Queue;

            storedTurns.Enqueue(new TutorialSingleTurnActions(turn1Actions));
            #endregion

            #region 2nd Turn

            var turn2QueueCreater = new CustomQueue<TutorialAction>();

            turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentAction += () => BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            var turn2Action1 = turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100421010));
            SetUpArrowAnimationEvents(turn2Action1, true);

            // Here a wait step sits between the play and the evolve chain. Turn 1 goes straight
            // from popup to chain.
            var turn2Action2 = turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.WAIT));
            SetUpWaitAction(turn2Action2);
            // The evolve chain uses 100421010, the card just played, and that card attacks later
            // in this turn.
            SetupEvolveFromDetailPanelEventChain(turn2QueueCreater, 100421010);

            // Selects 101021020, which the enemy played on its second turn.
            var turn2Action11 = turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.SELECT_ENEMY, 101021020));
            SetupSpellSelectEvents(turn2Action11);

            turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();
            // 100421010 attacks 101011010, the other card from the enemy's second turn.
            var turn2Action12 = turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, 100421010, 101011010));
            SetUpArrowAnimationEvents(turn2Action12, false);

            turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();
            var turn2Action13 =turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, 100411010, 0));
            // The final attack by 100411010 uses CMN_TUTORIAL_DRAG_2 in place of the default arrow
            // effect.
            SetUpArrowAnimationEvents(turn2Action13, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
            // After the final attack succeeds, skip is disabled and the open dialog is closed,
            // before the closing story popup.
            turn2Action13.OnActionSuccess += DisableSkipAndCloseCurrentDialog;

            var lastPopupAction = turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
			// The last step of the player script; SetupStoryAfterWinPopupAction sets it up.
			SetupStoryAfterWinPopupAction(lastPopupAction);

            var turn2Actions = turn2QueueCreater.Queue;

            storedTurns.Enqueue(new TutorialSingleTurnActions(turn2Actions));
            #endregion
            return storedTurns;
        }

        protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
        {
            var storedTurns = new Queue<TutorialSingleTurnActions>();

            #region Enemy Turn1
            var enemyTurn1Queue = new CustomQueue<TutorialAction>();

            // The enemy's only first-turn step plays the card from its opening hand.
            var enemyTurn1Action1 = enemyTurn1Queue.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100011050));
            var enemyTurn1Actions = enemyTurn1Queue.Queue;
            storedTurns.Enqueue(new TutorialSingleTurnActions(enemyTurn1Actions));
            #endregion

            #region Enemy Turn2

            var enemyTurn2Queue = new CustomQueue<TutorialAction>();
            // Both cards played this turn are the two listed ids of the enemy deck, and the
            // player's second turn targets each of them.
            var enemyTurn2Action1 = enemyTurn2Queue.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 101011010));

            var enemyTurn2Action3 = enemyTurn2Queue.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 101021020));

            var enemyTurn2Actions = enemyTurn2Queue.Queue;
            storedTurns.Enqueue(new TutorialSingleTurnActions(enemyTurn2Actions));
            #endregion



            return storedTurns;
        }


        #endregion
	}
}
