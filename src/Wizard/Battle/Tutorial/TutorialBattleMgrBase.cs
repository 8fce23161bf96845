using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Phase;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Tutorial
{
    /// <summary>
    /// A scripted tutorial battle against the computer. Both sides start from fixed decks and
    /// hands; the player's turns are lists of steps (read a popup, play this card, attack that
    /// one...) that must be done in order, and only the current step's operation is allowed. The
    /// enemy does not think: its turns are played from its own script. Progress is reported to
    /// the server step by step.
    /// </summary>
    public abstract class TutorialBattleMgrBase : SingleBattleMgr
    {
        /// <summary>The tutorial chapters whose progress the server keeps.</summary>
        public enum Chapter
        {
            Chapter0_PROLOGUE = 0,
            Chapter1 = 1,
            Chapter2 = 2,
            Chapter3 = 3,
        }

        private Queue<TutorialSingleTurnActions> _playerTurns;
        private Queue<TutorialSingleTurnActions> _enemyTurns;
        private TutorialSingleTurnActions _playerTurnActions;
        private TutorialSingleTurnActions _enemyTurnActions;
        private bool _isBattleSetup;
        private bool _isPopupShowing;
        private int _succeededActionCount;

        /// <summary>The number the server knows this tutorial by.</summary>
        public abstract int TutorialNumber { get; }

        protected abstract int PlayerCharaID { get; }

        protected abstract int EnemyCharaID { get; }

        protected abstract int EnemyClassID { get; }

        /// <summary>Whether the player takes the first turn (as the lesson's fixed state has it).</summary>
        protected virtual bool IsPlayerFirst { get { return true; } }

        protected override bool IsTutorialBattle { get { return true; } }

        /// <summary>Whether the battle menu button is shown (the script shows it after the first popup).</summary>
        public bool IsMenuButtonVisible { get; private set; }

        /// <summary>Whether the player may still skip the tutorial.</summary>
        public bool IsSkipEnabled { get; private set; }

        /// <summary>Whether the finger hint on the turn end button is shown.</summary>
        public bool IsFingerAnimationShown { get; private set; }

        /// <summary>
        /// Shows a tutorial popup on the screen; the screen calls the action when the popup is
        /// closed. Without a screen the popups count as read at once.
        /// </summary>
        public Action<TutorialAction, Action> PopupPresenter { get; set; }

        public event Action<bool> OnMenuButtonVisibilityChanged;

        /// <summary>The player's step waited for now (null: none).</summary>
        public TutorialAction CurrentPlayerAction { get { return _playerTurnActions != null ? _playerTurnActions.Current : null; } }

        protected TutorialBattleMgrBase(BattleMgr.IBattleMgrContentsCreator contentsCreator)
            : base(contentsCreator)
        {
            IsSkipEnabled = true;
            OperateMgr.OnOperate += OnPlayerOperate;
            // The player's touches follow the script (evolving only at its evolve step, no emotions).
            TouchControl = new TutorialTouchControl(this, _battleCamera, _backGround);
            OperateMgr.SetTouchControl(TouchControl);
        }

        protected abstract List<int> CreatePlayerDeck();

        protected abstract List<int> CreateEnemyDeck();

        protected virtual List<int> CreateInitialPlayerHand()
        {
            return new List<int>();
        }

        protected virtual List<int> CreateInitialEnemyHand()
        {
            return new List<int>();
        }

        protected abstract Queue<TutorialSingleTurnActions> CreatePlayerActions();

        protected abstract Queue<TutorialSingleTurnActions> CreateEnemyActions();

        /// <summary>Reports the step the player has just done.</summary>
        protected virtual void ReportSuccessfulActionToServer()
        {
            SendActionReport(TutorialNumber, _succeededActionCount);
        }

        public static void ReportSuccessfulActionToServer(Chapter chapter, int actionNumber)
        {
            SendActionReport((int) chapter, actionNumber);
        }

        /// <summary>The steps of the prologue (name registration...) are reported as its actions.</summary>
        public static void ReportSuccessfulActionToServer(TutorialEnum.ReportType reportType)
        {
            SendActionReport((int) Chapter.Chapter0_PROLOGUE, (int) reportType);
        }

        private static void SendActionReport(int tutorialStep, int actionNumber)
        {
            var networkManager = Cute.Toolbox.NetworkManager;
            if (networkManager == null)
                return;
            var task = new TutorialUpdateActionTask();
            task.SetParameter(tutorialStep, actionNumber);
            networkManager.StartCoroutine(networkManager.Connect(task, null, null, null, false, false, false));
        }

        // =============================
        // Setup
        // =============================

        /// <summary>
        /// Builds both sides from the script: the classes of the two characters, the scripted
        /// decks (scripted cards on top, in order) and hands, and the turns' steps.
        /// </summary>
        public void SetupTutorialBattle(bool? isPlayerFirst = null)
        {
            // The leaders show the script's two characters.
            GameMgr.GetIns().GetDataMgr().SetPlayerCharaId(PlayerCharaID);
            GameMgr.GetIns().GetDataMgr().SetEnemyCharaId(EnemyCharaID);
            var playerDeck = CreatePlayerDeck();
            var enemyDeck = CreateEnemyDeck();
            SetupBattle(ClanOf(PlayerCharaID, playerDeck), ToParameters(playerDeck),
                ClanOf(EnemyClassID, enemyDeck), ToParameters(enemyDeck), isPlayerFirst ?? IsPlayerFirst);
            SetupEnemyAI();
            BattleEnemy.EnableEnemyAI = false;
            BattlePlayer.SetupTutorialState(playerDeck, CreateInitialPlayerHand(), BattlePlayerBase.CLASS_LIFE, 0, BattlePlayer.Ep, 0, 0, 0, 0);
            BattleEnemy.SetupTutorialState(enemyDeck, CreateInitialEnemyHand(), BattlePlayerBase.CLASS_LIFE, 0, BattleEnemy.Ep, 0, 0, 0, 0);
            _playerTurns = CreatePlayerActions() ?? new Queue<TutorialSingleTurnActions>();
            _enemyTurns = CreateEnemyActions() ?? new Queue<TutorialSingleTurnActions>();
            _playerTurnActions = null;
            _enemyTurnActions = null;
            _succeededActionCount = 0;
            _isBattleSetup = true;
        }

        public bool IsTutorialBattleSetup { get { return _isBattleSetup; } }

        private static CardBasePrm.ClanType ClanOf(int classId, List<int> deck)
        {
            if (classId > (int) CardBasePrm.ClanType.ALL && classId < (int) CardBasePrm.ClanType.MAX)
                return (CardBasePrm.ClanType) classId;
            var first = deck.Select(ToParameter).FirstOrDefault(p => p != null && p.Clan != CardBasePrm.ClanType.ALL);
            return first != null ? first.Clan : CardBasePrm.ClanType.ALL;
        }

        private static List<CardBasePrm> ToParameters(IEnumerable<int> ids)
        {
            return ids.Select(ToParameter).Where(p => p != null).ToList();
        }

        private static CardBasePrm ToParameter(int id)
        {
            var prm = CardBasePrm.GetFromMaster(id);
            if (prm == null)
            {
                CardBasePrm.LoadMaster();
                prm = CardBasePrm.GetFromMaster(id);
            }
            return prm;
        }

        public override void StartOpening(int FirstAttack)
        {
            if (!_isBattleSetup)
                SetupTutorialBattle();
            base.StartOpening(FirstAttack);
        }

        /// <summary>
        /// The battle starts from a fixed state: who goes first, whether the enemy thinks for
        /// itself, both classes' life, PP and EP, cards already in the cemeteries, the turns
        /// already played, rally and buff counts, and whether the menu button is shown.
        /// </summary>
        protected void SetupInitialGameState(bool isPlayerFirst, bool isEnemyAIEnabled, int playerLife, int playerPp, int enemyLife, int enemyPp,
            int playerEp, int enemyEp, int playerCemeteryCount, int enemyCemeteryCount, int playerTurn, int enemyTurn,
            int playerRallyCount, int enemyRallyCount, int playerBuffCount, bool isMenuButtonVisible)
        {
            if (!_isBattleSetup || IsFirst != isPlayerFirst)
                SetupTutorialBattle(isPlayerFirst);
            BattleEnemy.EnableEnemyAI = isEnemyAIEnabled;
            BattlePlayer.SetupTutorialState(CreatePlayerDeck(), CreateInitialPlayerHand(), playerLife, playerPp, playerEp, playerCemeteryCount, playerTurn, playerRallyCount, playerBuffCount);
            BattleEnemy.SetupTutorialState(CreateEnemyDeck(), CreateInitialEnemyHand(), enemyLife, enemyPp, enemyEp, enemyCemeteryCount, enemyTurn, enemyRallyCount, 0);
            // The lesson's decks and cemeteries show their counts (on the battle's screen).
            if (BattlePlayer.StatusPanelControl != null && BattleEnemy.StatusPanelControl != null)
                VfxMgr.RegisterSequentialVfx(SequentialVfxPlayer.Create(new DeckChangeVfx(BattlePlayer), new CemeteryChangeVfx(BattlePlayer), new DeckChangeVfx(BattleEnemy), new CemeteryChangeVfx(BattleEnemy)));
            SetMenuButtonVisible(isMenuButtonVisible);
        }

        // =============================
        // Turns
        // =============================

        /// <summary>
        /// The first turn starts; the player's first steps are ready before it when the player
        /// goes first. The turns then go on in the main phase.
        /// </summary>
        public override VfxBase StartBattle()
        {
            if (CurrentTurn == 0 && IsFirst && _playerTurnActions == null)
                SetupNextTurnActions();
            var vfx = base.StartBattle();
            if (!(GetCurrentPhase() is MainPhase) && PhaseCreator != null)
                return VfxChain.Of(vfx, ChangePhase(PhaseCreator.CreateMainPhase()));
            return vfx;
        }

        /// <summary>The player's steps of the next turn become the ones waited for.</summary>
        public void SetupNextTurnActions()
        {
            _playerTurnActions = _playerTurns != null && _playerTurns.Count > 0 ? _playerTurns.Dequeue() : null;
            BecomeCurrent(CurrentPlayerAction);
        }

        private void BecomeCurrent(TutorialAction action)
        {
            if (action == null)
                return;
            VfxMgr.RegisterSequentialVfx(action.BecomeCurrent());
        }

        /// <summary>The current step is done: it is reported and the next one becomes current.</summary>
        private void SucceedCurrentAction()
        {
            if (_playerTurnActions == null || _playerTurnActions.Current == null)
                return;
            _succeededActionCount++;
            ReportSuccessfulActionToServer();
            BecomeCurrent(_playerTurnActions.Advance());
        }

        /// <summary>Whether the current step is an operation of this kind.</summary>
        public bool IsActionTypeExecutable(TutorialAction.ActionType type)
        {
            var action = CurrentPlayerAction;
            return action != null && action.actionType == type;
        }

        /// <summary>Whether the card may be picked (or used) now: the current step is of this kind and names it.</summary>
        public bool IsCardSelectableDuringCurrentAction(BattleCardBase card, TutorialAction.ActionType type)
        {
            var action = CurrentPlayerAction;
            // A target is picked as part of the play or evolve before its step (OnPlayerOperate): that operation's step is still current; a step of the same kind is not taken early.
            if (action != null && action.actionType != type && (action.actionType == TutorialAction.ActionType.PLAY || action.actionType == TutorialAction.ActionType.EVOLVE_DRAG) && _playerTurnActions.Next != null && _playerTurnActions.Next.actionType == type)
                action = _playerTurnActions.Next;
            if (action == null || action.actionType != type || card == null)
                return false;
            switch (type)
            {
                case TutorialAction.ActionType.SELECT_ENEMY:
                    return !card.IsPlayer && action.IsCard(card);
                case TutorialAction.ActionType.SELECT_SELF:
                    return card.IsPlayer && action.IsCard(card);
                default:
                    return action.IsCard(card);
            }
        }

        /// <summary>
        /// An operation the player did: when it is the current step's, the step succeeds. Targets
        /// are picked as part of the operation, so target steps right after it succeed with it.
        /// </summary>
        private void OnPlayerOperate(string operation, BattleCardBase card)
        {
            if (card == null || !card.IsPlayer)
                return;
            var action = CurrentPlayerAction;
            if (action == null || !action.IsCard(card))
                return;
            bool matches;
            switch (operation)
            {
                case "play":
                    matches = action.actionType == TutorialAction.ActionType.PLAY;
                    break;
                case "evolve":
                    matches = action.actionType == TutorialAction.ActionType.EVOLVE_DRAG || action.actionType == TutorialAction.ActionType.EVOLVE;
                    break;
                case "attack":
                    matches = action.actionType == TutorialAction.ActionType.ATTACK;
                    break;
                default:
                    matches = false;
                    break;
            }
            if (!matches)
                return;
            SucceedCurrentAction();
            var next = CurrentPlayerAction;
            while (next != null && (next.actionType == TutorialAction.ActionType.SELECT_ENEMY || next.actionType == TutorialAction.ActionType.SELECT_SELF))
            {
                SucceedCurrentAction();
                next = CurrentPlayerAction;
            }
        }

        /// <summary>A card was picked as a skill target: a target step naming it succeeds.</summary>
        public void SelectCardDuringCurrentAction(BattleCardBase card)
        {
            if (IsCardSelectableDuringCurrentAction(card, TutorialAction.ActionType.SELECT_ENEMY)
                || IsCardSelectableDuringCurrentAction(card, TutorialAction.ActionType.SELECT_SELF))
                SucceedCurrentAction();
        }

        /// <summary>
        /// One frame of the tutorial: a wait step succeeds once the effects have played; on the
        /// enemy's turn its next scripted step is played (the turn ends after the last one).
        /// </summary>
        public void UpdateTutorial()
        {
            if (IsBattleEnd || BattlePlayer.Class == null || !VfxMgr.IsEnd)
                return;
            var action = CurrentPlayerAction;
            if (action != null && action.actionType == TutorialAction.ActionType.WAIT && BattlePlayer.IsSelfTurn)
            {
                SucceedCurrentAction();
                return;
            }
            if (BattleEnemy.IsSelfTurn && !BattleEnemy.EnableEnemyAI)
                PlayEnemyStep();
        }

        private void PlayEnemyStep()
        {
            if (_enemyTurnActions == null)
            {
                if ((_enemyTurns == null || _enemyTurns.Count == 0) && EnemyAI != null)
                {
                    // The script is over: the computer plays the enemy on its own from now on.
                    BattleEnemy.EnableEnemyAI = true;
                    SetupNextTurnActions();
                    return;
                }
                _enemyTurnActions = _enemyTurns != null && _enemyTurns.Count > 0 ? _enemyTurns.Dequeue() : new TutorialSingleTurnActions(null);
            }
            var action = _enemyTurnActions.Current;
            if (action == null)
            {
                _enemyTurnActions = null;
                SetupNextTurnActions();
                VfxMgr.RegisterSequentialVfx(OperateMgr.TurnEndOperation(false));
                return;
            }
            switch (action.actionType)
            {
                case TutorialAction.ActionType.PLAY:
                    var card = BattleEnemy.HandCardList.FirstOrDefault(action.IsCard);
                    if (card != null)
                        VfxMgr.RegisterSequentialVfx(OperateMgr.PlayCard(card, false));
                    break;
                case TutorialAction.ActionType.ATTACK:
                case TutorialAction.ActionType.EVOLVE:
                case TutorialAction.ActionType.EVOLVE_DRAG:
                    var actor = BattleEnemy.InPlayCards.FirstOrDefault(action.IsCard);
                    if (actor == null)
                        break;
                    if (action.actionType != TutorialAction.ActionType.ATTACK)
                    {
                        VfxMgr.RegisterSequentialVfx(OperateMgr.EvolutionCard(actor, false));
                        break;
                    }
                    var target = BattlePlayer.ClassAndInPlayCardList.FirstOrDefault(action.IsTarget);
                    if (target != null)
                        VfxMgr.RegisterSequentialVfx(OperateMgr.Attack(actor, target, false));
                    break;
            }
            _enemyTurnActions.Advance();
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            UpdateTutorial();
        }

        // =============================
        // Hints and popups
        // =============================

        /// <summary>
        /// Shows the current popup step (when it is one that is not on the screen yet); the step
        /// succeeds when the popup is closed.
        /// </summary>
        protected VfxBase CreateTutorialPopupVfx()
        {
            var action = CurrentPlayerAction;
            if (action == null || action.actionType != TutorialAction.ActionType.POPUP || _isPopupShowing)
                return NullVfx.GetInstance();
            return InstantVfx.Create(() => ShowPopup(action));
        }

        private void ShowPopup(TutorialAction action)
        {
            if (action != CurrentPlayerAction || _isPopupShowing)
                return;
            _isPopupShowing = true;
            Action close = () =>
            {
                _isPopupShowing = false;
                if (CurrentPlayerAction == action)
                    SucceedCurrentAction();
            };
            if (PopupPresenter != null)
                PopupPresenter(action, close);
            else
                close();
        }

        /// <summary>Closes the popup on the screen (its step succeeds) and ends the chance to skip.</summary>
        protected void DisableSkipAndCloseCurrentDialog()
        {
            IsSkipEnabled = false;
            var action = CurrentPlayerAction;
            if (_isPopupShowing && action != null && action.actionType == TutorialAction.ActionType.POPUP)
            {
                _isPopupShowing = false;
                SucceedCurrentAction();
            }
        }

        protected void ShowMenuButton()
        {
            SetMenuButtonVisible(true);
        }

        private void SetMenuButtonVisible(bool isVisible)
        {
            IsMenuButtonVisible = isVisible;
            if (OnMenuButtonVisibilityChanged != null)
                OnMenuButtonVisibilityChanged(isVisible);
        }

        protected void ShowFingerAnimationOnTurnEndButton()
        {
            IsFingerAnimationShown = true;
            StartEffect(EffectMgr.EffectType.CMN_TUTORIAL_TAP_1);
        }

        protected void HideFingerAnimation()
        {
            if (!IsFingerAnimationShown)
                return;
            IsFingerAnimationShown = false;
            StopEffect(EffectMgr.EffectType.CMN_TUTORIAL_TAP_1);
        }

        /// <summary>
        /// The drag hint for a play (from the hand) or an attack (on the field) is shown while the
        /// step is current.
        /// </summary>
        protected void SetUpArrowAnimationEvents(TutorialAction action, bool isFromHand, EffectMgr.EffectType effectType = EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1)
        {
            action.OnBecomeCurrentAction += () => StartEffect(effectType);
            action.OnActionSuccess += () => StopEffect(effectType);
        }

        /// <summary>A wait step: the effects of the step before play out first.</summary>
        protected void SetUpWaitAction(TutorialAction action)
        {
            action.OnBecomeCurrentAction += () => _isPopupShowing = false;
        }

        /// <summary>A target step: the hint points at the card to pick while it is current.</summary>
        protected void SetupSpellSelectEvents(TutorialAction action)
        {
            SetUpArrowAnimationEvents(action, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
        }

        /// <summary>
        /// The evolve of a card from its detail panel: a popup explains it, then the evolve itself.
        /// </summary>
        protected void SetupEvolveFromDetailPanelEventChain(CustomQueue<TutorialAction> queue, int cardId)
        {
            queue.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, cardId)).OnBecomeCurrentActionFunc += CreateTutorialPopupVfx;
            var evolve = queue.Enqueue(new TutorialAction(TutorialAction.ActionType.EVOLVE_DRAG, cardId));
            SetUpArrowAnimationEvents(evolve, false);
        }

        /// <summary>The popup after the winning attack; closing it lets the result go on.</summary>
        protected void SetupStoryAfterWinPopupAction(TutorialAction action)
        {
            action.OnBecomeCurrentActionFunc += CreateTutorialPopupVfx;
            action.OnActionSuccess += () => SetMenuButtonVisible(false);
        }

        private static void StartEffect(EffectMgr.EffectType type)
        {
            var gameMgr = GameMgr.GetIns();
            var effectMgr = gameMgr != null ? gameMgr.GetEffectMgr() : null;
            if (effectMgr != null)
                effectMgr.Start(type);
        }

        private static void StopEffect(EffectMgr.EffectType type)
        {
            var gameMgr = GameMgr.GetIns();
            var effectMgr = gameMgr != null ? gameMgr.GetEffectMgr() : null;
            if (effectMgr != null)
                effectMgr.Stop(type);
        }
    }
}
