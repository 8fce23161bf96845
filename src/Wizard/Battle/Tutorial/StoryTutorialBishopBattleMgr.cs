/*
 * Scripts a fixed tutorial battle. It sets each side's deck, the enemy's opening hand and the
 * starting game state, then builds queues of TutorialAction steps. Each queue holds one
 * TutorialSingleTurnActions per turn: three turns for the player and two for the enemy. Player
 * steps carry hooks for popups, arrow guides, wait steps and an evolve chain. Enemy steps are only
 * plays and one attack. Steps name cards by id, so every target in the player script must match a
 * card that the enemy deck, hand or script puts on the board.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.UIBattle;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Tutorial
{

	public class StoryTutorialBishopBattleMgr : TutorialBattleMgrBase
	{
		
		public StoryTutorialBishopBattleMgr(BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
		}

		public override void StartOpening(int FirstAttack)
		{
			base.StartOpening(FirstAttack);
			// This runs after base.StartOpening. Each argument's meaning comes from the parameter
			// order of SetupInitialGameState, so check that order before changing any value.
			SetupInitialGameState(true, false, 20, 3, 20, 3, 1, 0, 0, 0, 9, 9, 0, 0, 0, false);
		}

        #region Overrides of TutorialBattleMgrBase

        public override int TutorialNumber
        {
            get { return 10; }
        }
        protected override int PlayerCharaID
        {
            get { return 7; }
        }

        protected override int EnemyCharaID
        {
            get { return 500010; }
        }

        protected override int EnemyClassID
        {
            get { return 7; }
        }

        /// <summary>
        /// Left empty, so this tutorial sends nothing to the server when a step succeeds.
        /// </summary>
        protected override void ReportSuccessfulActionToServer()
        {
        }

        protected override List<int> CreatePlayerDeck()
        {

            var deck = new List<int>()
            {
                100713010,
                100721010,
                100714020
            };
            // 27 copies after the three listed cards make the deck 3 + 27 = 30 cards. The three
            // listed ids are the cards the player plays on turns 1, 2 and 3.
            deck.AddRange(Enumerable.Repeat(100011010, 27));

            return deck;
        }

        protected override List<int> CreateEnemyDeck()
        {
            var deck = new List<int>()
            {
                100011050,
                101021010
                
            };
            // 2 + 28 = 30 cards. 100011050 is played on the enemy's first turn and 101021010 on
            // its second.
            deck.AddRange(Enumerable.Repeat(100011010, 28));

            return deck;
        }

        protected override List<int> CreateInitialEnemyHand()
        {
            // This single opening card, 101011020, is played on the enemy's first turn and attacks
            // on its second.
            var hand = new List<int>()
            {
                101011020
            };
            return hand;
        }

        protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
        {
            // Each Enqueue keeps its place in the queue, so reordering the Enqueue calls changes
            // the order of the lesson's steps.
            var storedTurns = new Queue<TutorialSingleTurnActions>();

            #region 1stTurn
            var turn1QueueCreater = new CustomQueue<TutorialAction>();

            var turn1Action1 = turn1QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
            // This popup is not shown when the step becomes current. Becoming current only
            // subscribes CreateTutorialPopupVfx to the player's turn-start event, so the popup
            // appears once the turn has begun.
            turn1Action1.OnBecomeCurrentAction
                += () => BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            turn1Action1.OnActionSuccess += () => ShowMenuButton();
            
            var turn1Action2 = turn1QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100713010));
            // Throughout both tutorial scripts, true is passed for PLAY steps and false for ATTACK
            // steps.
            SetUpArrowAnimationEvents(turn1Action2, true);

            var turn1Action3 = turn1QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
            // Unlike the first popup, this one is created as soon as its step becomes current.
            turn1Action3.OnBecomeCurrentActionFunc += CreateTutorialPopupVfx;
            turn1Action3.OnActionSuccess += () =>
            {
                ShowFingerAnimationOnTurnEndButton();
                // Subscribing HideFingerAnimation to OperateMgr.OnTurnEnd removes the end-turn
                // hint once the player ends the turn.
                OperateMgr.OnTurnEnd += HideFingerAnimation;
            };


            var turn1Actions = turn1QueueCreater.Queue;

            storedTurns.Enqueue(new TutorialSingleTurnActions(turn1Actions));
            #endregion

            #region 2ndTurn
            var turn2QueueCreater = new CustomQueue<TutorialAction>();


            // The turn again opens with a popup that waits for the turn-start event.
            turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentAction
                += () => BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;


            var turn2Action1 = turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100721010));
            SetUpArrowAnimationEvents(turn2Action1, true);

            turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentActionFunc
                += () => CreateTutorialPopupVfx();

            // Adds the evolve steps for 900711020 straight into this turn's queue, between the
            // popup above and the wait below. The attack below and the enemy's second-turn attack
            // name the same id.
            SetupEvolveFromDetailPanelEventChain(turn2QueueCreater, 900711020);
            
            // One wait step comes before the attack and another comes after it, before the
            // end-turn hint.
            var turn2Action5Wait = turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.WAIT));
	        SetUpWaitAction(turn2Action5Wait);


	        // 900711020 attacks 100011050, the card the enemy played on its first turn.
	        var turn2Action5Attack = turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, 900711020, 100011050));
            SetUpArrowAnimationEvents(turn2Action5Attack, false);

            var turn2Action5WaitForAttackToEnd = turn2QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.WAIT));
            SetUpWaitAction(turn2Action5WaitForAttackToEnd);

			// The end-turn finger is shown only once the wait after the attack succeeds.
			turn2Action5WaitForAttackToEnd.OnActionSuccess +=
                ShowFingerAnimationOnTurnEndButton;
            var turn2Actions = turn2QueueCreater.Queue;

            storedTurns.Enqueue(new TutorialSingleTurnActions(turn2Actions));
            #endregion

            #region 3rdTurn
            var turn3QueueCreater = new CustomQueue<TutorialAction>();


            turn3QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentAction
                += () => BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;

            var turn3Action1 = turn3QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100714020));

            SetUpArrowAnimationEvents(turn3Action1, true);

            // Targets 101021010, which the enemy plays on its second turn.
            var turn3Action2 = turn3QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.SELECT_ENEMY, 101021010));
            SetupSpellSelectEvents(turn3Action2);
			
            turn3QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();

            var turn3Action3 = turn3QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, 100721010, 0));
            // This final attack passes CMN_TUTORIAL_DRAG_2 as the arrow effect. Every other attack
            // uses the method's default effect.
            SetUpArrowAnimationEvents(turn3Action3, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
            // After the final attack succeeds, skip is disabled and the open dialog is closed,
            // before the closing story popup.
            turn3Action3.OnActionSuccess += DisableSkipAndCloseCurrentDialog;

			var storyTutorialPopupAction = turn3QueueCreater.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
			// The last step of the player script; SetupStoryAfterWinPopupAction sets it up.
			SetupStoryAfterWinPopupAction(storyTutorialPopupAction);
			
			var turn3Actions = turn3QueueCreater.Queue;

            storedTurns.Enqueue(new TutorialSingleTurnActions(turn3Actions));
            #endregion

			return storedTurns;
        }

        protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
        {
            // Both enemy turns contain only plays and one attack, with no popup, arrow or wait
            // hooks attached.
            var storedTurns = new Queue<TutorialSingleTurnActions>();

            #region Turn1
            var turn1Queue = new CustomQueue<TutorialAction>();

            // Plays the opening-hand card first, then 100011050, the first id listed in the enemy
            // deck.
            var turn1Action1 = turn1Queue.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 101011020));
            var turn1Action2 = turn1Queue.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100011050));
            var turn1Actions = turn1Queue.Queue;
            storedTurns.Enqueue(new TutorialSingleTurnActions(turn1Actions));
            #endregion


            #region Turn2
            var turn2Queue = new CustomQueue<TutorialAction>();

            var turn2Action4 = turn2Queue.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 101021010));

			// 101011020 attacks 900711020, the id used by the player's second-turn evolve chain.
			var turn2Action5 = turn2Queue.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, 101011020, 900711020));
            
            var turn2Actions = turn2Queue.Queue;
            storedTurns.Enqueue(new TutorialSingleTurnActions(turn2Actions));
            #endregion
            return storedTurns;
        }


        #endregion
    }
}
