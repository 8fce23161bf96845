/*
 * Provides inert battle player views for cases where nothing should be drawn or animated. Most
 * members do nothing or return a fixed neutral value: NullVfx.GetInstance(), false, null,
 * Vector3.zero or an empty list. NullPlayerBattleView derives from BattlePlayerView and overrides
 * its factory methods to build null hand and play-queue views. NullBattlePlayerView implements
 * IBattlePlayerView directly and fills five view properties in its constructor, and NullPlayerView
 * adds the IPlayerView members on top of it. Get-only properties that no constructor sets keep
 * their default of null or false, while settable ones simply keep the last value written.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    /// <summary>
    /// Passes null to the BattlePlayerView constructor, then overrides the view factories and the
    /// turn-end, selection and attack-preparation hooks so they create null views, do nothing or
    /// return the shared NullVfx.
    /// </summary>
    public class NullPlayerBattleView : BattlePlayerView
    {
        public NullPlayerBattleView() :
            base(null)
        {
            // CreateHandView ignores its argument, so passing null still yields a NullHandView.
            // The play queue also comes from the overridden factory, while the in-play view is
            // constructed directly.
            HandView = CreateHandView(null);
            InPlayView = new NullInPlayView();
            PlayQueueView = CreatePlayQueueView();
        }

        /// <summary>
        /// The caller still gets a VfxBase back, as it would from a real view, but no selectable
        /// cards are highlighted.
        /// </summary>
        public override VfxBase StartShowSelect(
            BattleCardBase actCard,
            SkillBase skill,
            IEnumerable<BattleCardBase> selectableCards,
            bool isEvol)
        {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// This method and the two turn-end button methods below have empty bodies, so the turn-end
        /// visuals never change.
        /// </summary>
        public override void ShowTurnEndPulseEffect()
        {
        }

        public override VfxBase HideTurnEndPulseEffect()
        {
            return NullVfx.GetInstance();
        }

        public override void ShowTurnEndButton(bool showEffect)
        {
        }

        public override void HideTurnEndButton()
        {
        }

        public override VfxBase PrepareCardsForAttackSequenceVfx(IBattleCardView attackInitiator, IBattleCardView attackTarget)
        {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// The gameObject parameter is ignored, which is what lets the constructor call this with
        /// null.
        /// </summary>
        protected override global::HandViewBase CreateHandView(GameObject gameObject)
        {
            return new NullHandView();
        }

        protected override InPlayViewBase CreateInPlayView(GameObject gameObject)
        {
            return new NullInPlayView();
        }

        /// <summary>
        /// Builds the same NullPlayQueueView with a null argument that NullBattlePlayerView creates
        /// in its constructor.
        /// </summary>
        protected override PlayQueueViewBase CreatePlayQueueView()
        {
            return new NullPlayQueueView(null);
        }
    }

    /// <summary>
    /// Implements IBattlePlayerView from scratch rather than deriving from BattlePlayerView, so no
    /// base constructor argument is needed. NullPlayerView builds on this class.
    /// </summary>
    public class NullBattlePlayerView : IBattlePlayerView
    {
        /// <summary>
        /// Only these five properties get values. Every other get-only property, such as EpIcon,
        /// TurnEndBtn or SelectSkillActCard, stays null, and IsSelecting and IsNowTurnEnd stay
        /// false.
        /// </summary>
        public NullBattlePlayerView() {
            HandView = new NullHandView();
            InPlayView = new NullInPlayView();
            PlayQueueView = new NullPlayQueueView(null);
            // Unlike the other four, this is the ordinary AttackSelectControl type, not a null
            // variant.
            AttackSelectControl = new AttackSelectControl();
            TurnEndButtonUI = new NullTurnEndButtonUi();
        }

        /// <summary>
        /// Both parameters are ignored. None of the Recovery methods restores anything; each
        /// returns the shared NullVfx.
        /// </summary>
        public VfxBase Recovery(bool doseFirst, bool isFocusHand) {
            return NullVfx.GetInstance();
        }

        public VfxBase RecoveryTurnStart() {
            return NullVfx.GetInstance();
        }

        public ITurnEndButtonUI TurnEndButtonUI { get; }

        public GameObject EpIcon { get; }

        public bool IsSelecting { get; }

        /// <summary>
        /// Returns a new empty list on every call. Because SetSelectCardList stores nothing, a list
        /// passed there is never returned here, and adding to the returned list changes nothing
        /// else.
        /// </summary>
        public IList<BattleCardBase>  GetSelectCardList() {
            return new List<BattleCardBase>();
        }

        public void ForceStopShowSelect() {
        }

        /// <summary>
        /// All four flags are ignored, so their default values make no difference.
        /// </summary>
        public void AllClear(
            bool popUpClose = false,
            bool isRemoveSideLog = true,
            bool isStopDrag = true,
            bool isResetDetail = true) {
        }

        public global::HandViewBase HandView { get; }
        /// <summary>
        /// Delegates to the NullHandView created in the constructor, so the result is whatever that
        /// view's GetHandControl returns.
        /// </summary>
        public HandControl HandControl => HandView.GetHandControl();

        /// <summary>
        /// Always reports the view as not touchable, because SetTouchable discards the value it is
        /// given.
        /// </summary>
        public bool IsTouchable() {
            return false;
        }

        public void LockOnEffectOff() {
        }

        public void ShowCommonPanel() {
        }

        public void DragArrowStop(BattleManagerBase battleMgr) {
        }

        public VfxBase HandUnfocus() {
            return NullVfx.GetInstance();
        }

        public VfxBase HandFocus() {
            return NullVfx.GetInstance();
        }

        public BattleCardBase SelectSkillActCard { get; }
        /// <summary>
        /// Leaves both ref arguments unchanged and returns false.
        /// </summary>
        public bool ShowAlertMessageTouchCard(ref BattleCardBase hitCard, ref BattleManagerBase battleMgr) {
            return false;
        }

        public GameObject TurnEndBtn { get; }
        public void DisableSettingFlag() {
        }

        public void HideAlertDialogue() {
        }

        public void HideAlertDialogue(PanelMgr.BattleAlertType alertType) {
        }

        /// <summary>
        /// Always false, and ShowAlert records nothing, so no alert ever reads as open.
        /// </summary>
        public bool IsShowingAlert() {
            return false;
        }

        public void ClearPlayQueue() {
        }

        public void ShowAlert(PanelMgr.BattleAlertType AlertType, bool isClass, string text = null) {
        }

        public VfxBase RearrangeHand() {
            return NullVfx.GetInstance();
        }

        public void StopShowSelect(
            BattleCardBase actCard,
            bool isAct,
            bool isTransformskill = false,
            bool isNewReplayMoveTurn = false) {
        }

        public void RegisterPlayCard(BattleCardBase actCard) {
        }

        /// <summary>
        /// Returns null for every index, including negative or out-of-range ones. GetCheckFromIndex
        /// behaves the same way.
        /// </summary>
        public UIButton GetChoiceButtonFromIndex(int index) {
            return null;
        }

        public GameObject GetCheckFromIndex(int index) {
            return null;
        }

        public void SetTouchable(bool enable) {
        }

        /// <summary>
        /// Get-only and never assigned, so this is always null.
        /// </summary>
        public BattleCardBase m_CurrentTarget { get; }

        public void HideTurnEndButton() {
        }

        public void SetCancelSkillChoiceTransformCards(BattleCardBase actCard, BattleCardBase transformCard) {
        }

        public void SetCancelPlayChoiceTransformCards(BattleCardBase actCard, BattleCardBase transformCard) {
        }

        public void SetCancelPlayCardWithChoice(BattleCardBase actCard, List<BattleCardBase> choiceCards) {
        }

        public void ReleaseLockOnTarget() {
        }

        public PlayQueueViewBase PlayQueueView { get; }
        public AttackSelectControl AttackSelectControl { get; }

        public void ShowChoiceAlert(BattleCardBase card, bool isEvolve, int count, int max) {
        }

        public void StopChoiceSelectUI() {
        }

        public void HideCommonPanel() {
        }

        public void ClearSelectCardList() {
        }

        public void SetSelectCardList(List<BattleCardBase> list) {
        }

        public InPlayViewBase InPlayView { get; }
        /// <summary>
        /// Both label positions are Vector3.zero, the world origin.
        /// </summary>
        public Vector3 GetPPLabelPosition() {
            return Vector3.zero;
        }

        public Vector3 GetBPLabelPosition() {
            return Vector3.zero;
        }

        public GameObject StatusParentPanel { get; }

        public VfxBase CreateBeforeFusionVfx(
            BattleCardBase fusionCard,
            List<BattleCardBase> ingredientCards) {
            return NullVfx.GetInstance();
        }

        public VfxBase ReturnActCardAfterFusion(
            IBattleCardView fusionCardView,
            bool isFusionMetamorphose = false) {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Returns null whatever isSkillTargetSelect is.
        /// </summary>
        public SideLogControl GetSideLogControl(bool isSkillTargetSelect) {
            return null;
        }

        public VfxBase SetIsNowTurnEnd(bool flg) {
            return NullVfx.GetInstance();
        }

        public GameObject AnchorL { get; }
        public GameObject CommonPanel { get; }
        public GameObject EpPanel { get; }
        public UIGrid HandDeck { get; }
        public UIGrid SetDeck { get; }
        public GameObject CemeteryParent { get; }
        public GameObject BanishParent { get; }

        public VfxBase RecoveryInPlayCards() {
            return NullVfx.GetInstance();
        }

        public VfxBase RecoveryClassAndInPlayCardAttachSkillEffect() {
            return NullVfx.GetInstance();
        }

        public bool IsNowTurnEnd { get; }
        public VfxBase RecoveryInHandCards() {
            return NullVfx.GetInstance();
        }

        public VfxBase RecoveryBattleUI() {
            return NullVfx.GetInstance();
        }

        public VfxBase CreateStopAttackFloatVfx(IBattleCardView battleCardView) {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// These callback properties store whatever is assigned, but no member of this class
        /// invokes them.
        /// </summary>
        public Action<bool> OnCancelSkillTargetSelect { get; set; }
        public Action<bool> OnCancelPlayCard { get; set; }

        public VfxBase CreateStopShowSelectVfx(
            BattleCardBase actCard,
            bool isAct,
            bool stopChoiceSelectUiImmediately = true,
            bool isTransformskill = false,
            bool isNewReplayMoveTurn = false) {
            return NullVfx.GetInstance();
        }

        public void ClearSelectSkillActCard() {
        }

        public VfxBase StartShowSelect(
            BattleCardBase actCard,
            SkillBase skill,
            IEnumerable<BattleCardBase> selectableCards,
            bool isEvol) {
            return NullVfx.GetInstance();
        }

        public void CancelPlayCard(
            BattleCardBase actCard,
            bool isPlay = false,
            bool isNewReplayMoveTurn = false) {
        }

        public VfxBase StartShowChoice(
            BattleCardBase actCard,
            SkillBase choiceSkill,
            List<BattleCardBase> choiceCards,
            bool isEvol,
            BattleCardBase accelerateCard,
            bool isChoiceBrave) {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// onClickDecision is never invoked, so a caller waiting for the decision click gets no
        /// callback.
        /// </summary>
        public void StartShowFusionUI(
            BattleCardBase actCard,
            IEnumerable<BattleCardBase> selectableCards,
            int maxSelectCount,
            EventDelegate onClickDecision) {
        }

        public VfxBase RemoveFusionSelectedCardFromHand(List<BattleCardBase> selectedCards) {
            return NullVfx.GetInstance();
        }

        public void StopFusionUI() {
        }

        public void Setup(
            GameObject statusPanel,
            GameObject uiContainer,
            GameObject btlContainer,
            GameObject battle3DContainer) {
        }

        public VfxBase RecoveryMulligan() {
            return NullVfx.GetInstance();
        }

        public VfxBase PrepareCardsForAttackSequenceVfx(IBattleCardView attackInitiator, IBattleCardView attackTarget) {
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Stored but never invoked by this class.
        /// </summary>
        public Action OnSelect { get; set; }

        public void SelectedFusionIngredientCard(int index, bool isActive, int maxSelectCount) {
        }

        public void UpdateFusionUi(bool isTouchableDecisionButton) {
        }

        public void SetNotCancelCollider(List<BattleCardBase> cards, bool isEnable) {
        }

        public void ShowChoiceSelectUI(
            BattleCardBase actCard,
            IList<BattleCardBase> choiceCards,
            SkillBase skill,
            bool isEvolve,
            bool isChoiceBrave) {
        }

        public VfxBase HideCardAttackEffects(IList<BattleCardBase> _targetCards) {
            return NullVfx.GetInstance();
        }

        public Transform ChoiceBraveButtonTransform { get; }
        public bool IsShowCantChoiceBraveText { get; }
        public void ShowChoiceBraveButton(bool isNewReplay) {
        }

        public void UpdateChoiceBraveActivatingEffect(bool isActivating) {
        }

        public void HideChoiceBraveButton() {
        }

        public void UpdateChoiceBraveButtonPulsateEffectAndSprite() {
        }

        public void HideChoiceBraveButtonPulsateEffect() {
        }

        /// <summary>
        /// The bp value is discarded, and the returned effect is the shared NullVfx.
        /// </summary>
        public VfxBase SetBp(int bp) {
            return NullVfx.GetInstance();
        }
    }

    /// <summary>
    /// Adds the IPlayerView members to NullBattlePlayerView with the same inert behavior. The hand,
    /// in-play and queue views still come from the base constructor.
    /// </summary>
    public class NullPlayerView : NullBattlePlayerView, IPlayerView
    {
        public void HideDetailPanel() {
        }

        public void ShowTurnEndDialog(GameObject return_obj = null) {
        }

        public void UpdateTurnEndPulseEffect() {
        }

        public void CallOnOpenEvolveDialoguePanel() {
        }

        /// <summary>
        /// This flag, like IsEvolutionStart, IsEvolutionVfx, IsMenuOpen and IsMenuCloseEscape,
        /// keeps its last assigned value and starts as false. No other member writes it.
        /// </summary>
        public bool _isEvolutionSkillSelect { get; set; }

        public void DragArrowStart(BattleManagerBase battleMgr, BattleCardBase attackCard, GameObject arrowHead) {
        }

        public void DragArrowStart(BattleManagerBase battleMgr, GameObject startObject, GameObject arrowHead, bool isTargettingEnemy = true) {
        }

        public void DragArrow(BattleManagerBase battleMgr, GameObject arrowHead, Vector3 pos) {
        }

        public bool IsEvolutionStart { get; set; }
        public bool IsEvolutionVfx { get; set; }
        public bool IsMenuOpen { get; set; }

        public void ShowTurnEndButton(bool showEffect = true) {
        }

        public void MoveCardCancel(BattleCardBase hitCard, Vector3 position, Quaternion rotation, bool IsPress) {
        }

        public bool IsDetailOn() {
            return false;
        }

        public BattleCardBase DetailOpenCard { get; }
        public void MoveCardStart(BattleCardBase moveCard, bool isEffectAndSoundOn) {
        }

        public void CancelCardDrag(BattleCardBase cardBeingDragged) {
        }

        /// <summary>
        /// The empty add and remove accessors discard each subscription. Handlers are never stored
        /// or called, and removing a handler that was never added does nothing.
        /// </summary>
        public event Action OnRetire {
            add { }
            remove { }
        }

        /// <summary>
        /// Every parameter is ignored, including the defaulted texture option, buff, divergence id
        /// and texture id.
        /// </summary>
        public void ShowDetailPanel(
            BattleManagerBase battleMgrBase,
            OperateMgr operateMgr,
            BattleCardBase card,
            DetailPanelControl.ShowRequest showRequest,
            BattleLogItem.CardTextureOption textureOption = BattleLogItem.CardTextureOption.Null,
            BuffInfo buff = null,
            string divergenceId = "",
            int logTextureId = 0) {
        }

        public BattleCardBase GetDetailCard() {
            return null;
        }

        public void ResetTouchable() {
        }

        /// <summary>
        /// Subscribed predicates are dropped, so no immediate-turn-end check ever runs.
        /// </summary>
        public event Func<bool> OnCheckImmediateTurnEnd {
            add { }
            remove { }
        }

        /// <summary>
        /// Returns the shared NullVfx without affecting any pulse effect.
        /// </summary>
        public VfxBase HideTurnEndPulseEffect() {
            return NullVfx.GetInstance();
        }

        public bool IsMoving() {
            return false;
        }

        public void OffNotHideAndNotCreate() {
        }

        public void ForceShowTurnEndButton() {
        }

        public void ClearDifferentiatePopUp(List<BattlePlayerViewBase.BattleDialogItem> deselectionItem) {
        }

        public void ShowPlayerTurnEnd(bool isAuto = false) {
        }

        public void HideSubDetailPanel() {
        }

        public event Action OnStartMoveCard {
            add { }
            remove { }
        }

        public event Action OnCancelMoveCard {
            add { }
            remove { }
        }

        public event Action OnOpenEvolveDialoguePanel {
            add { }
            remove { }
        }

        public event Action OnLockOn {
            add { }
            remove { }
        }

        public event Action OnReleaseLockOn {
            add { }
            remove { }
        }

        public event Action OnOpenDetailPanel {
            add { }
            remove { }
        }

        /// <summary>
        /// Get-only and never assigned, so these three properties always read false.
        /// </summary>
        public bool CanPlayerEndTurnImmediately { get; }
        public bool IsShowTurnEndDialogOfNotAttackingOrPlaying { get; }
        public bool IsShowTurnEndDialogOfNotUsingHeroSkill { get; }

        public void ShowKeyPanel(int page) {
        }

        public void HideKeyPanel() {
        }

        /// <summary>
        /// The dialog factories in this class return null rather than a DialogBase, so callers
        /// receive no dialog object.
        /// </summary>
        public DialogBase CreateKeyPanel(BattleCardBase card, UILabel label, CardMaster.CardMasterId cardMasterId, CardParameter baseParameter) {
            return null;
        }

        public bool IsMenuCloseEscape { get; set; }

        public DialogBase ShowRetireConfirmPanel() {
            return null;
        }

        public DialogBase CreateBattleSetting() {
            return null;
        }

        public void MoveCard(BattleCardBase hitCard, Vector3 pos) {
        }

        public void CardMoveEffectSwitch(bool on) {
        }

        public void SetDetailScreenPosition(bool right) {
        }

        public global::Effect DetailPanelSelectEffectOn(BattleCardBase selectedCard, DetailPanelControl.ShowRequest request) {
            return null;
        }

        public void DetailPanelSelectEffectOff() {
        }

        /// <summary>
        /// All three ref arguments keep whatever values the caller passed in.
        /// </summary>
        public void GetCardSelectedWithButton(
            Camera camera,
            ref UIButton button,
            ref BattleCardBase card,
            ref GameObject check) {
        }

        public void ShowDetailPanelList(
            BattleManagerBase battleMgrBase,
            OperateMgr operateMgr,
            List<BattleCardBase> cards,
            DetailPanelControl.ShowRequest showRequest) {
        }

        public void LockOnAttackTarget(BattleCardBase Attacker, BattleCardBase Target) {
        }

        public bool IsFieldDetailOn() {
            return false;
        }

        /// <summary>
        /// Stores the assigned object, but nothing in this class reads or activates it.
        /// </summary>
        public GameObject CardMoveEffect { get; set; }

        public DialogBase ShowFusionCardPlayDialog(EventDelegate onClickOk, Action onClose) {
            return null;
        }

        public void HideModeEffect(bool on) {
        }

        public void DetailReverseOver() {
        }

        /// <summary>
        /// Neither the popup nor its item is recorded, so ClearDifferentiatePopUp has nothing to
        /// clear.
        /// </summary>
        public void AddPopUpPanel(NonDialogPopup popup, BattlePlayerViewBase.BattleDialogItem item) {
        }
    }
}
