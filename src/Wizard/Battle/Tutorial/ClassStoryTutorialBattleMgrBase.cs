using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// The story tutorial of a class whose lesson is one winning turn: the battle starts late with
    /// the enemy leader low; the player plays a storm follower and finishes the leader with it,
    /// then reads the after-win popup. Each class brings its leader and the cards of its deck.
    /// </summary>
    public abstract class ClassStoryTutorialBattleMgrBase : TutorialBattleMgrBase
    {
        protected const int STORM_RIDER = 100011040;
        protected const int FILLER = 100011010;

        protected ClassStoryTutorialBattleMgrBase(BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        /// <summary>The class of the story (its leader and its cards).</summary>
        protected abstract CardBasePrm.ClanType Clan { get; }

        /// <summary>The class's own cards the deck starts with (after the scripted card).</summary>
        protected virtual IEnumerable<int> ClassCards { get { return Enumerable.Empty<int>(); } }

        public override void StartOpening(int FirstAttack)
        {
            base.StartOpening(FirstAttack);
            SetupInitialGameState(true, false, 20, 3, 3, 3, 1, 0, 0, 0, 3, 3, 0, 0, 0, false);
        }

        /// <summary>The story tutorials are numbered after the chapters: the class id plus three.</summary>
        public override int TutorialNumber { get { return (int) Clan + 3; } }

        protected override int PlayerCharaID { get { return (int) Clan; } }

        protected override int EnemyCharaID { get { return 500010; } }

        protected override int EnemyClassID { get { return (int) Clan; } }

        /// <summary>The class tutorials report no step of their own to the server.</summary>
        protected override void ReportSuccessfulActionToServer()
        {
            LocalLog.AccumulateTraceLog("StoryTutorial " + Clan + " step " + (CurrentPlayerAction != null ? CurrentPlayerAction.actionType.ToString() : "end"));
        }

        protected override List<int> CreatePlayerDeck()
        {
            var deck = new List<int> { STORM_RIDER };
            deck.AddRange(ClassCards);
            deck.AddRange(Enumerable.Repeat(FILLER, 30 - deck.Count));
            return deck;
        }

        protected override List<int> CreateEnemyDeck()
        {
            return Enumerable.Repeat(FILLER, 30).ToList();
        }

        protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
        {
            var turns = new Queue<TutorialSingleTurnActions>();
            var turn = new CustomQueue<TutorialAction>();
            var first = turn.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
            first.OnBecomeCurrentAction += () => BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            first.OnActionSuccess += ShowMenuButton;
            SetUpArrowAnimationEvents(turn.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, STORM_RIDER)), true);
            turn.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)).OnBecomeCurrentActionFunc += CreateTutorialPopupVfx;
            var finish = turn.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, STORM_RIDER, TutorialAction.CLASS_TARGET_ID));
            SetUpArrowAnimationEvents(finish, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
            finish.OnActionSuccess += DisableSkipAndCloseCurrentDialog;
            SetupStoryAfterWinPopupAction(turn.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)));
            turns.Enqueue(new TutorialSingleTurnActions(turn.Queue));
            return turns;
        }

        protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
        {
            return new Queue<TutorialSingleTurnActions>();
        }
    }
}
