/*
 * Builds a one-turn evolve lesson. The player deck lists FOREST_WARDEN first and then 29 GOBLIN,
 * and the starting hand holds STORM_RIDER. A single queue of steps plays both cards, waits,
 * evolves the rider through the detail-panel chain and attacks the leader. The enemy gets an empty
 * action queue, so none of its moves are scripted.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// Chapter 2 tutorial: a battle already under way (turn 5, both sides hurt). The player learns
    /// to evolve: a storm follower is played, evolved and wins with one attack on the leader.
    /// </summary>
    public class Tutorial2BattleMgr : TutorialBattleMgrBase
    {
        private const int FOREST_WARDEN = 100111010;
        private const int STORM_RIDER = 100011040;
        private const int GOBLIN = 100011010;

        public Tutorial2BattleMgr(BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        public override void StartOpening(int FirstAttack)
        {
            base.StartOpening(FirstAttack);
            SetupInitialGameState(true, false, 12, 5, 5, 5, 2, 2, 3, 3, 5, 4, 0, 0, 0, true);
        }

        public override int TutorialNumber { get { return (int) Chapter.Chapter2; } }

        protected override int PlayerCharaID { get { return (int) CardBasePrm.ClanType.FOREST; } }

        protected override int EnemyCharaID { get { return (int) CardBasePrm.ClanType.ROYAL; } }

        protected override int EnemyClassID { get { return (int) CardBasePrm.ClanType.ROYAL; } }

        protected override List<int> CreatePlayerDeck()
        {
            var deck = new List<int> { FOREST_WARDEN };
            // 1 named card plus 29 GOBLIN makes thirty.
            deck.AddRange(Enumerable.Repeat(GOBLIN, 29));
            return deck;
        }

        protected override List<int> CreateEnemyDeck()
        {
            return Enumerable.Repeat(GOBLIN, 30).ToList();
        }

        protected override List<int> CreateInitialPlayerHand()
        {
            // STORM_RIDER is given in hand and is not in the deck list, so this is the only copy
            // among the player's cards for the play, evolve and attack steps.
            return new List<int> { STORM_RIDER };
        }

        protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
        {
            var turns = new Queue<TutorialSingleTurnActions>();
            var turn = new CustomQueue<TutorialAction>();
            turn.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentAction += () => BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            SetUpArrowAnimationEvents(turn.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, FOREST_WARDEN)), true);
            SetUpArrowAnimationEvents(turn.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, STORM_RIDER)), true);
            // The wait sits between the two plays and the evolve chain, which the next call
            // appends to this same queue for STORM_RIDER.
            SetUpWaitAction(turn.Enqueue(new TutorialAction(TutorialAction.ActionType.WAIT)));
            SetupEvolveFromDetailPanelEventChain(turn, STORM_RIDER);
            var finish = turn.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, STORM_RIDER, TutorialAction.CLASS_TARGET_ID));
            SetUpArrowAnimationEvents(finish, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
            // Once the finishing attack succeeds, skipping is turned off and the dialog is closed,
            // ahead of the after-win popup.
            finish.OnActionSuccess += DisableSkipAndCloseCurrentDialog;
            SetupStoryAfterWinPopupAction(turn.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)));
            turns.Enqueue(new TutorialSingleTurnActions(turn.Queue));
            return turns;
        }

        protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
        {
            // No enemy steps are queued: the whole lesson is the player's one turn.
            return new Queue<TutorialSingleTurnActions>();
        }
    }
}
