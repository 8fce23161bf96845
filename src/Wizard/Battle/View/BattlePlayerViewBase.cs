using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Touch;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    /// <summary>
    /// Base for a single player's view; derived classes supply the object names, the concrete hand,
    /// queue and in-play views, and the selection-state hooks that this class calls.
    /// </summary>
    public abstract class BattlePlayerViewBase : IBattlePlayerView
    {
        /// <summary>
        /// Fixed at construction; its hand list, in-play cards and cost or playability updates
        /// drive most sequences here.
        /// </summary>
        protected readonly BattlePlayerBase _battlePlayer;
        /// <summary>
        /// Assigned only by StartShowSelect during watch battles and reset by
        /// ClearSelectSkillActCard.
        /// </summary>
        private BattleCardBase _selectSkillActCard;

        /// <summary>
        /// 描画オブジェクト
        /// </summary>
        protected GameObject m_battle3DContainer;

        /// <summary>
        /// 選択カードに重ねて表示するレイヤー上のチェックマークのプレハブパス.
        /// </summary>
        protected const string CHECK_PREFAB = "UI/Battle/ChoiceCheck";

        /// <summary>
        /// 選択カードに重ねて表示するレイヤー上のチェックマークをカメラから手前に移動する距離
        /// </summary>
        protected const float CHECK_TRANSLATE = 10.0f;

        // 合成決定ボタンのパス.
        private const string FUSION_DECISION_BUTTON_PATH = "UI/Battle/FusionDecisionButton";

        // 合成エフェクトのパス.
        protected const string FUSION_EFFECT_PATH = "cmn_card_fusion_2";
        // 合成エフェクトの効果音のパス.
        protected const string FUSION_SE_PATH = "se_cmn_card_fusion_2";

        /// <summary>
        /// Created on the first fusion selection outside watch battles and reused after that, so it
        /// stays null in watch battles; UpdateFusionUi and StopFusionUI check for that.
        /// </summary>
        private UIButton _decisionButton;
        /// <summary>
        /// Pool of choice buttons grown by ShowChoiceSelectUI; button i belongs to choice card i.
        /// </summary>
        protected List<GameObject> _choiceButtons;
        /// <summary>
        /// Pool of check marks grown by CreateChoiceCheck; check i follows SelectCardList[i] or
        /// choice card i, and extra pooled checks stay hidden.
        /// </summary>
        protected List<GameObject> _choiceCheck;

        /// <summary>
        /// Seconds; the card move and turn times pace the steps of the sequence built by
        /// GetChoiceCancelAction.
        /// </summary>
        protected const float CHOICE_CANCEL_REARRANGE_TIME = 0.3f;
        protected const float CHOICE_CANCEL_CARD_MOVE_TIME = 0.1f;
        protected const float CHOICE_CANCEL_CARD_TURN_TIME = 0.2f;

        protected const float CHOICE_SKILL_CANCEL_ROTATE_1_TIME = 0.1f;
        protected const float CHOICE_SKILL_CANCEL_ROTATE_2_TIME = 0.2f;
        protected const float CHOICE_SKILL_CANCEL_REARRANGE_TIME = 0.3f;

        // 合成エフェクトを再生する前に待つ時間.
        protected const float FUSION_EFFECT_WAIT_TIME = 0.3f;
        // 合成スキルでカードが来た時に手札を開ける時間.
        protected const float FUSION_MOVE_WAIT_TIME = 0.4f;
        // 合成したカードが手札に戻ってきた時に再配置する時間.
        protected const float FUSION_SPREAD_WAIT_TIME = 0.3f;
        // 合成したカードを手札に戻す時の時間.
        protected const float FUSION_CARD_HAND_BACK_TIME = 0.3f;

        /// <summary>
        /// Setup passes these names to Transform.Find under the battle or UI container; a name that
        /// is not found yields null and the following GetComponent or gameObject access throws.
        /// </summary>
        protected abstract string HandDeckObjectName { get; }

        protected abstract string InPlayCardObjectName { get; }

        protected abstract string CemeteryObjectName { get; }

        protected abstract string BanishObjectName { get; }

        public bool IsNowTurnEnd { get; protected set; }

        public GameObject StatusParentPanel { get; private set; }

        public GameObject AnchorL { get; private set; }

        public GameObject CommonPanel { get; protected set; }

        public GameObject EpPanel { get; private set; }

        public GameObject EpIcon { get; private set; }

        public UIGrid HandDeck { get; private set; }

        public UIGrid SetDeck { get; private set; }

        public HandViewBase HandView { get; protected set; }

        /// <summary>
        /// Fetched from HandView on every access, so it reflects whatever hand view Setup created.
        /// </summary>
        public HandControl HandControl { get { return HandView.GetHandControl(); } }

        public PlayQueueViewBase PlayQueueView { get; protected set; }

        public InPlayViewBase InPlayView { get; protected set; }

        public AttackSelectControl AttackSelectControl { get; private set; }

        public GameObject CemeteryParent { get; private set; }

        public GameObject BanishParent { get; private set; }

        /// <summary>
        /// Set to true by StartShowSelect and StartShowChoice.
        /// </summary>
        public bool IsSelecting { get; protected set; }

        /// <summary>
        /// Multicast: handlers are added with += and receive the isNewReplayMoveTurn flag;
        /// CancelPlayCard invokes them once and then sets the delegate to null.
        /// </summary>
        public Action<bool> OnCancelSkillTargetSelect { get; set; }

        /// <summary>
        /// Same contract as OnCancelSkillTargetSelect, fed by the play-cancel Set methods and run
        /// right after it in CancelPlayCard.
        /// </summary>
        public Action<bool> OnCancelPlayCard { get; set; }

        /// <summary>
        /// Called at the start of StartShowSelect and StartShowChoice before any other step.
        /// </summary>
        public Action OnSelect { get; set; }

        public GameObject TurnEndBtn { get; private set; }

        /// <summary>
        /// Looks up the component on every access; HideTurnEndButton goes through it.
        /// </summary>
        public ITurnEndButtonUI TurnEndButtonUI { get { return TurnEndBtn.GetComponent<TurnEndButtonUI>(); } }

        public BattleCardBase m_CurrentTarget { get; protected set; }

        /// <summary>
        /// Current candidate cards in display order; SelectedFusionIngredientCard and the check
        /// mark pool index into it, so its order must match the order CreateChoiceCheck was given.
        /// </summary>
        protected List<BattleCardBase> SelectCardList = new List<BattleCardBase>();
        /// <summary>
        /// Subset of SelectCardList picked as fusion ingredients, in pick order.
        /// </summary>
        protected List<BattleCardBase> SelectedCardList = new List<BattleCardBase>();

        protected readonly Vector3 CHECK_SCALE = new Vector3(28f, 28f, 28f);
        /// <summary>
        /// Offset in cut-in container space that ShowChoiceSelectUI adds to each card centre to
        /// place its button.
        /// </summary>
        protected readonly Vector3 CHOICE_BUTTON_POSITION = new Vector3(0, -280, 0);

        /// <summary>
        /// A 180-degree turn about Y; GetChoiceCancelAction uses it to flip cards face-down before
        /// turning them back to zero.
        /// </summary>
        protected readonly Vector3 CARD_REVERSE_Y = new Vector3(0, 180, 0);
        protected readonly Vector3 FUSION_MOVE_POSITION = new Vector3(0, 5, -330);

        /// <summary>
        /// Closed one by one by AllClear when popUpClose is true.
        /// </summary>
        protected IList<BattleDialog> PopUpPanelList = new List<BattleDialog>();

        public enum BattleDialogItem
        {
            Menu,
            TurnEnd,
            Evol,
            Skill,
            Retire,
            FusionCardPlay
        }

        /// <summary>
        /// Wraps either a dialog or a non-dialog popup together with the item it was opened for, so
        /// AllClear can close both kinds the same way.
        /// </summary>
        public class BattleDialog
        {
            public DialogBase Dialog;
            public NonDialogPopup Popup;
            public BattleDialogItem Item;

            public BattleDialog(DialogBase dialog, BattleDialogItem item)
            {
                Dialog = dialog;
                Item = item;
            }

            public BattleDialog(NonDialogPopup popup, BattleDialogItem item)
            {
                Popup = popup;
                Item = item;
            }

            /// <summary>
            /// The dialog wins if both are set; if neither is set nothing happens.
            /// </summary>
            public void Close()
            {
                if (Dialog != null)
                {
                    Dialog.CloseWithoutSelect();
                }
                else if (Popup != null)
                {
                    Popup.Close();
                }
            }
        }

        /// <summary>
        /// Resolved from the singleton on every access rather than cached.
        /// </summary>
        protected BattleManagerBase BattleMgr { get { return BattleManagerBase.GetIns(); } }

        /// <summary>
        /// CreateAttackSelectControl is virtual and runs here, before any derived constructor body,
        /// so an override cannot rely on fields a derived constructor sets.
        /// </summary>
        protected BattlePlayerViewBase(BattlePlayerBase battlePlayer)
        {
            IsNowTurnEnd = false;
            _battlePlayer = battlePlayer;
            _choiceButtons = new List<GameObject>();
            _choiceCheck = new List<GameObject>();

            AttackSelectControl = CreateAttackSelectControl();
        }

        public BattleCardBase SelectSkillActCard { get { return _selectSkillActCard; } }

        public abstract Transform ChoiceBraveButtonTransform { get; }

        public abstract bool IsShowCantChoiceBraveText { get; }

        public abstract void ShowChoiceBraveButton(bool isNewReplay);

        public abstract void UpdateChoiceBraveActivatingEffect(bool isActivating);

        public abstract void HideChoiceBraveButton();

        public abstract void UpdateChoiceBraveButtonPulsateEffectAndSprite();

        public abstract void HideChoiceBraveButtonPulsateEffect();

        public abstract VfxBase SetBp(int bp);

        protected abstract HandViewBase CreateHandView(GameObject gameObject);

        protected abstract PlayQueueViewBase CreatePlayQueueView();

        protected abstract InPlayViewBase CreateInPlayView(GameObject gameObject);

        /// <summary>
        /// The order matters: the status panel must be found before AnchorL, CommonPanel and
        /// EpPanel are searched under it, and HandDeck and SetDeck must be resolved before the hand
        /// and in-play views are created from their objects.
        /// </summary>
        public virtual void Setup(GameObject statusPanel, GameObject uiContainer, GameObject btlContainer, GameObject battle3DContainer)
        {
            m_battle3DContainer = battle3DContainer;

            StatusParentPanel = statusPanel;
            // The status panel control receives the battle manager before any other part of the
            // panel is touched.
            StatusParentPanel.GetComponent<IStatusPanelControl>().SetUp(BattleMgr);

            // Reparenting under the UI container happens before the child lookups; those searches
            // are relative to the panel and do not depend on its parent.
            StatusParentPanel.transform.parent = uiContainer.transform;
            AnchorL = StatusParentPanel.transform.Find("AnchorL").gameObject;

            TurnEndBtn = BattleMgr.SBattleLoad.m_TurnEndBtnUI.gameObject;

            CommonPanel = AnchorL.transform.Find("StatusPanel").gameObject;
            // FirstOrDefault yields null when no atlas is named "Battle", and that null is then
            // assigned as the atlas.
            CommonPanel.GetComponent<UISprite>().atlas = UIManager.GetInstance().GetAtlasList().FirstOrDefault(s => s.name == "Battle");
            CommonPanel.SetActive(false);

            EpPanel = StatusParentPanel.transform.Find("AnchorB").Find("EpPanel").gameObject;
            // EpPanel is found through the status panel first and only then moved under the 3D
            // container, so later lookups for it must use the property rather than the status
            // panel hierarchy.
            EpPanel.transform.parent = battle3DContainer.transform;
            EpIcon = EpPanel.transform.Find("EpIcon").gameObject;

            HandDeck = btlContainer.transform.Find(HandDeckObjectName).GetComponent<UIGrid>();
            SetDeck = btlContainer.transform.Find(InPlayCardObjectName).GetComponent<UIGrid>();
            // The concrete views come from the derived class's factory methods; PlayQueueView
            // needs no object, while the hand and in-play views take their grids' objects.
            HandView = CreateHandView(HandDeck.gameObject);
            PlayQueueView = CreatePlayQueueView();
            InPlayView = CreateInPlayView(SetDeck.gameObject);

            CemeteryParent = uiContainer.transform.Find(CemeteryObjectName).gameObject;
            BanishParent = uiContainer.transform.Find(BanishObjectName).gameObject;

            // 墓地、デッキの山札アイコンのデフォルトをセット
            var trs = CommonPanel.transform;
            // Same atlas lookup as for CommonPanel, shared by the grave and deck icons.
            UIAtlas atlas = UIManager.GetInstance().GetAtlasList().FirstOrDefault(s => s.name == "Battle");
            trs.Find("GraveIcon").gameObject.GetComponent<UISprite>().atlas = atlas;
            trs.Find("DeckIcon").gameObject.GetComponent<UISprite>().atlas = atlas;
        }

        /// <summary>
        /// プレイしたときプレイカード表示欄から消す
        /// 発動した場合からだのカウントを戻す
        /// </summary>
        public virtual void CancelPlayCard(BattleCardBase actCard, bool isPlay = false, bool isNewReplayMoveTurn = false)
        {
            // The view of the card's own owner is used, which may be a different view from this
            // one; when actCard is null the && short-circuits, so only the callbacks below run.
            var view = actCard != null ? actCard.SelfBattlePlayer.BattleView : null;
            // Card handling happens only when the card is still shown in its owner's play queue
            // and the cancel is not part of an actual play (isPlay false).
            if (actCard != null && view.PlayQueueView.IsCardInQueue(actCard.BattleCardView) && !isPlay)
            {
                var actCardView = actCard.BattleCardView;
                if (actCardView._waitUntilCardIsInQueueCoroutine != null)
                {
                    // Stops any pending wait for the card to enter the queue so it cannot put the
                    // card back in the queue after it has been removed.
                    BattleCoroutine.GetInstance().StopCoroutine(actCardView._waitUntilCardIsInQueueCoroutine);
                }

                view.PlayQueueView.RemoveCardFromView(actCardView, false);

                // A card that has already left the hand is only removed from the queue; only hand
                // cards are reparented into the hand grid.
                if (actCard.IsInHand)
                {
                    GameObject cardObject = actCardView.GameObject;
                    // The object is deactivated during the reparent and layer change and
                    // reactivated afterwards.
                    cardObject.SetActive(false);
                    cardObject.transform.SetParent(view.HandDeck.transform);
                    MotionUtils.SetLayerAll(cardObject, (int)Global.Layer.CARD_FRONT);
                    cardObject.SetActive(true);

                    // During a new-replay turn move the card is reparented but not unhidden here.
                    if (!isNewReplayMoveTurn)
                    {
                        view.HandView.UnhideCardFromView(actCardView, 0.2f);
                    }
                }
            }

            if (OnCancelSkillTargetSelect != null)
            {
                OnCancelSkillTargetSelect.Invoke(isNewReplayMoveTurn);
                // Cleared after the call so handlers registered for one selection never fire again
                // on a later cancel.
                OnCancelSkillTargetSelect = null;
            }

            if (OnCancelPlayCard != null)
            {
                OnCancelPlayCard.Invoke(isNewReplayMoveTurn);
                OnCancelPlayCard = null;
            }
        }

        /// <summary>
        /// 選択発動からキャンセルボタンの無効化、プレイ表示欄の更新
        /// </summary>
        public void StopShowSelect(BattleCardBase actCard, bool isAct, bool isTransformskill = false, bool isNewReplayMoveTurn = false)
        {
            BattleManagerBase battleMgr = BattleMgr;
            // During recovery no animation is queued; only the setting flags are reset.
            if (battleMgr.IsRecovery)
            {
                DisableSettingFlag();
                return;
            }

            battleMgr.VfxMgr.RegisterSequentialVfx(CreateStopShowSelectVfx(actCard, isAct, true, isTransformskill, isNewReplayMoveTurn));
        }

        /// <summary>
        /// Sequence order: touch is blocked at once, then the skill-select stop runs; when isAct is
        /// false, the act card's layer and the hand costs are restored; then touch is unblocked,
        /// the hand select state is cleared, the menu may be re-enabled, and finally the setting
        /// flags are reset.
        /// </summary>
        public VfxBase CreateStopShowSelectVfx(BattleCardBase actCard, bool isAct, bool stopChoiceSelectUiImmediately = true, bool isTransformskill = false, bool isNewReplayMoveTurn = false)
        {
            var stopSkillSelectVfx = SequentialVfxPlayer.Create();

            var canNotTouchCardVfx = new CanNotTouchCardVfx();
            // Registered as immediate, so touch is blocked from this call until the instant step
            // below plays, not from when the sequence starts.
            BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(canNotTouchCardVfx);

            // ToList hands the VFX a snapshot, so later changes to SelectCardList do not alter
            // which cards it stops.
            StopSkillSelectVfx stopSkillSelect = new StopSkillSelectVfx(SelectCardList.ToList(), actCard, HandView, isTransformskill, isNewReplayMoveTurn);
            stopSkillSelectVfx.Register(stopSkillSelect);

            if (!isAct)
            {
                // Class cards are skipped; during a new-replay turn move the layer is set only if
                // the normal template exists, while otherwise it is always set.
                if (!actCard.IsClass) {
                    if (!isNewReplayMoveTurn || actCard.BattleCardView.CardTemplate.CardNormalTemp != null)
                    {
                        MotionUtils.SetLayerAll(actCard.BattleCardView.CardTemplate.CardNormalTemp.gameObject, (int)Global.Layer.CARD_FRONT);
                    }
                }
                stopSkillSelectVfx.Register(_battlePlayer.UpdateHandCardsCost(true));
            }

            stopSkillSelectVfx.Register(InstantVfx.Create(() =>
            {
                canNotTouchCardVfx.End();
            }));

            stopSkillSelectVfx.Register(UpdateHandsSelectState(false));
            stopSkillSelectVfx.Register(InstantVfx.Create(() =>
            {
                BattleManagerBase battleManagerBase = BattleManagerBase.GetIns();
                // The menu is re-enabled only when the main player's play queue is empty, this
                // view is touchable and the menu is not already on.
                if (battleManagerBase.BattlePlayer.BattleView.PlayQueueView.QueueCount() == 0 &&
                    _battlePlayer.BattleView.IsTouchable() &&
                    !battleManagerBase.BattleUIContainer.IsEnableMenu())
                {
                    battleManagerBase.BattleUIContainer.EnableMenu();
                }
            }));

            stopSkillSelectVfx.Register(InstantVfx.Create(() =>
            {
                DisableSettingFlag();
            }));

            if (stopChoiceSelectUiImmediately)
            {
                StopChoiceSelectUI();
            }
            else
            {
                // When not stopping at once, StopChoiceSelectUI becomes an instant step running in
                // parallel with the whole stop sequence, so it fires when that sequence starts
                // playing rather than now.
                stopSkillSelectVfx = SequentialVfxPlayer.Create(new VfxBase[]
                {
                    ParallelVfxPlayer.Create(new VfxBase[]
                    {
                        stopSkillSelectVfx,
                        InstantVfx.Create(StopChoiceSelectUI)
                    })
                });
            }

            return stopSkillSelectVfx;
        }
        
        /// <summary>
        /// Field, hand and battle UI restores run in parallel; the field part combines the class,
        /// the in-play cards and the attached-skill effects.
        /// </summary>
        public virtual VfxBase Recovery(bool doseFirst, bool isFocusHand = true)
        {
            var parallelVfxPlayer = ParallelVfxPlayer.Create();
            // The class is left out of the field restore in network battles (AI ones too): their opening has shown the leaders.
            if (!GameMgr.GetIns().IsAINetwork && !GameMgr.GetIns().IsNetworkBattle)
                parallelVfxPlayer.Register(_battlePlayer.Class.RecoveryInPlay());
            parallelVfxPlayer.Register(RecoveryInPlayCards());
            parallelVfxPlayer.Register(RecoveryClassAndInPlayCardAttachSkillEffect());
            var handRecoveryVfx = RecoveryInHandCards();
            var battleUIRecoveryVfx = RecoveryBattleUI();
            return ParallelVfxPlayer.Create(new[] { parallelVfxPlayer, handRecoveryVfx, battleUIRecoveryVfx });
        }

        /// <summary>
        /// Applies the same enable flag to every card in the list.
        /// </summary>
        public void SetNotCancelCollider(List<BattleCardBase> cards, bool isEnable)
        {
            for (int i = 0; i < cards.Count(); i++)
            {
                cards[i].BattleCardView.SetNotCancelColliderEnable(isEnable);
            }
        }
        
        /// <summary>
        /// スキル対象の選択を開始する演出を生成する.
        /// </summary>
        /// <returns>選択開始の演出</returns>
        /// <param name="actCard">スキルを使うカードの情報.</param>
        /// <param name="skill">発動するスキル.</param>
        /// <param name="selectableCards">選択できるカードの候補.</param>
        /// <param name="isEvol">進化カードで使用したかどうか.</param>
        public virtual VfxBase StartShowSelect(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol)
        {
            // Steps: OnSelect, hiding the turn-end button, blocking touch, hiding the act card in
            // hand, then copying the candidates and, for hand candidates, sorting them into hand
            // order.
            if (OnSelect != null)
            {
                OnSelect();
            }

            // Fusion skills that need no selection keep the turn-end button visible.
            if (!actCard.HasNoSelectFusionSkill)
            {
                HideTurnEndButton();
            }

            var canNotTouchCardVfx = new CanNotTouchCardVfx();
            BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(canNotTouchCardVfx);

            if (actCard.IsInHand)
            {
                // Hiding in the hand view happens immediately, not inside the returned sequence.
                HandView.HideCardFromView(actCard.BattleCardView);
            }

            // First throws on an empty sequence, so selectableCards must contain at least one
            // card; the first card alone decides whether the whole list is treated as hand cards.
            bool isFromHand = selectableCards.First().IsInHand;
            SelectCardList = selectableCards.ToList();
            if (GameMgr.GetIns().IsWatchBattle) _selectSkillActCard = actCard;
            if (isFromHand)
            {
                // Sorts by hand position: with hand [A, B, C] and candidates [C, A], the indices 2
                // and 0 give [A, C]. A candidate not in the hand gets index -1 and sorts first.
                SelectCardList.Sort((a, b) => _battlePlayer.HandCardList.IndexOf(a) - _battlePlayer.HandCardList.IndexOf(b));
            }

            ParallelVfxPlayer showHandVfx = ParallelVfxPlayer.Create();

            StartSkillSelectVfx showSelectVfx = new StartSkillSelectVfx(actCard, skill, SelectCardList, isFromHand, skill is Skill_fusion);
            // Runs when StartSkillSelectVfx begins: it releases the touch block and queues the
            // side log entry for the skill.
            showSelectVfx.OnStart += () =>
            {
                canNotTouchCardVfx.End();
                canNotTouchCardVfx = null;

                var sideLogInfo = new BattlePlayerBase.SideLogInfo(skill);
                // The description is taken before actCard may be replaced below, so the text comes
                // from the card that acted.
                string effectDescription = isEvol ? actCard.EvoSkillDescription(sideLogInfo) : actCard.SkillDescription(sideLogInfo);
                var transformInfo = actCard.TransformInfo;

                // For accelerate or crystallize transforms with an original card that has such a
                // transform skill, the side log shows a newly created transform card instead of
                // actCard.
                if (transformInfo.Type == BattleCardBase.TransformType.Accelerate || transformInfo.Type == BattleCardBase.TransformType.Crystallize)
                {
                    if (transformInfo.OriginalCard != null)
                    {
                        var accelerateOrCrystallizeTransformSkill = transformInfo.OriginalCard.GetAccelerateOrCrystallizeTransformSkill();
                        if (accelerateOrCrystallizeTransformSkill != null)
                        {
                            actCard = BattleMgr.CreateTransformCardRegisterVfx(transformInfo.OriginalCard, accelerateOrCrystallizeTransformSkill.TransformId, skill.SkillPrm.ownerCard.IsPlayer);
                        }
                    }
                }
                var sideLogVfx = new ShowSideLogVfx(actCard, skill, GetSideLogControl(true), effectDescription, isEvol : isEvol);
                BattleMgr.VfxMgr.RegisterImmediateVfx(sideLogVfx);
            };
            showHandVfx.Register(showSelectVfx);

            showHandVfx.Register(InstantVfx.Create(() =>
            {
                // The flag is also set immediately below; this step sets it again when the
                // sequence plays, together with the playability refresh.
                IsSelecting = true;
                _battlePlayer.UpdateHandCardsPlayability(true);
            }));
            showHandVfx.Register(HandView.HandUnfocus());
            showHandVfx.Register(WaitVfx.Create(0.1f));

            BattleManagerBase battleMgr = BattleManagerBase.GetIns();
            // Both class information frames are made untouchable now rather than in the sequence;
            // StopChoiceSelectUI makes them touchable again.
            battleMgr.BattlePlayer.ClassInformationUIController.SetTouchable(false);
            battleMgr.BattlePlayer.ClassInformationUIController.HideOtherInfomation();
            battleMgr.BattleEnemy.ClassInformationUIController.SetTouchable(false);
            battleMgr.BattleEnemy.ClassInformationUIController.HideOtherInfomation();

            IsSelecting = true;

            return showHandVfx;
        }

        /// <summary>
        /// カスタムスキルの合成スキルの選択発動時の処理.
        /// </summary>
        /// <param name="actCard">スキルを使うカードの情報.</param>
        /// <param name="selectableCards">選択できるカードの候補.</param>
        /// <param name="maxSelectCount">最大選択できる枚数.</param>
        /// <param name="onClickDecision">合成情報を確定するイベント.</param>
        public virtual void StartShowFusionUI(BattleCardBase actCard, IEnumerable<BattleCardBase> selectableCards, int maxSelectCount, EventDelegate onClickDecision)
        {
            // 選択不要の合成スキルの場合は何もしない
            if (actCard.HasNoSelectFusionSkill)
                return;

            // ターンエンドボタンを非表示にする
            HideTurnEndButton();

            string message;
            // Watch battles get only a fixed message and no decision button.
            if (GameMgr.GetIns().IsWatchBattle)
            {
                message = Data.SystemText.Get("Battle_0501");
            }
            else
            {
                var prefabMgr = GameMgr.GetIns().GetPrefabMgr();

                // 2回目以降はボタンを再利用する
                if (_decisionButton == null)
                {
                    prefabMgr.Load(FUSION_DECISION_BUTTON_PATH);
                    _decisionButton = NGUITools.AddChild(BattleManagerBase.GetIns().BtlUIContainer, prefabMgr.Get(FUSION_DECISION_BUTTON_PATH)).GetComponent<UIButton>();
                    _decisionButton.GetComponentInChildren<UILabel>().text = Data.SystemText.Get("Battle_0102");
                }
                _decisionButton.gameObject.SetActive(true);
                _decisionButton.onClick.Clear();
                _decisionButton.onClick.Add(onClickDecision);
                // Y is 0.75 times the class-info anchor's local Y; for an anchor at -400 the
                // button sits at -300.
                _decisionButton.transform.localPosition = new Vector3(0.0f, 0.75f * BattleManagerBase.GetIns().BattlePlayer.StatusPanelControl.GetClassInfoAnchor().localPosition.y);
                // Starts disabled until UpdateFusionUi enables it.
                _decisionButton.isEnabled = false;
                _decisionButton.UpdateColor(true);

                // Below 8 the text includes the count, for example "2" for maxSelectCount 2; 8 or
                // more uses a fixed text.
                if (maxSelectCount < 8)
                {
                    message = Data.SystemText.Get("Battle_0520", new string[] { maxSelectCount.ToString() });
                }
                else
                {
                    message = Data.SystemText.Get("Battle_0507");
                }
            }

            // No alert is shown for an empty message.
            if (message != string.Empty) {
                // More than 4 candidates selects SelectMaxFourFusionCard, so 5 candidates use it
                // and 4 use SelectLessThanFourFusionCard.
                PanelMgr.BattleAlertType alertType = (selectableCards.Count() > 4)
                    ? PanelMgr.BattleAlertType.SelectMaxFourFusionCard
                    : PanelMgr.BattleAlertType.SelectLessThanFourFusionCard;
                ShowAlert(alertType, false, message);
            }

            // Candidates are stored in the same order passed to CreateChoiceCheck, keeping
            // candidate i and check i aligned for SelectedFusionIngredientCard.
            SelectCardList = selectableCards.ToList();
            SelectedCardList.Clear();
            CreateChoiceCheck(selectableCards.ToList());
        }

        public void UpdateFusionUi(bool isTouchableDecisionButton)
        {
            // Does nothing in watch battles or before the first fusion selection, when no button
            // exists.
            if (_decisionButton != null)
            {
                _decisionButton.isEnabled = isTouchableDecisionButton;
                _decisionButton.UpdateColor(true);
            }
        }

        /// <summary>
        /// index addresses both SelectCardList and _choiceCheck. With maxSelectCount 1 a new pick
        /// replaces the old one: A picked, then B picked, clears the list and leaves [B]. For
        /// larger maxima picks are appended without a limit check here.
        /// </summary>
        public void SelectedFusionIngredientCard(int index, bool isActive, int maxSelectCount)
        {
            if (isActive)
            {
                if (maxSelectCount == 1 && SelectedCardList.Count == maxSelectCount)
                {
                    SelectedCardList.Clear();
                }
                SelectedCardList.Add(SelectCardList[index]);
                // The check is placed from its position function before the refresh below shows
                // it, so it appears on the card.
                _choiceCheck[index].transform.position = _choiceCheck[index].GetComponent<UpdatePositionWithFunc>().GetPosition();
            }
            else
            {
                // Removing a card that is not selected leaves the list unchanged.
                SelectedCardList.Remove(SelectCardList[index]);
            }

            UpdateChoiceCheckOfFusionIngredientCard();
            UpdateInHandFrameEffectOfFusionIngredientCard(maxSelectCount);
        }

        private void UpdateChoiceCheckOfFusionIngredientCard()
        {
            // Check i is visible exactly when candidate i is among the selected cards.
            for (int i = 0; i < SelectCardList.Count; i++)
            {
                bool isSelect = SelectedCardList.Contains(SelectCardList[i]);
                _choiceCheck[i].SetActive(isSelect);
            }
        }

        /// <summary>
        /// With 3 candidates and a maximum of 2, picking two leaves frames only on those two;
        /// dropping one puts frames back on all three.
        /// </summary>
        private void UpdateInHandFrameEffectOfFusionIngredientCard(int maxSelectCount)
        {
            if (SelectedCardList.Count == maxSelectCount)
            {
                for (int i = 0; i < SelectedCardList.Count; i++)
                {
                    SelectedCardList[i].BattleCardView.ShowInHandFrameEffect(true);
                }

                List<BattleCardBase> nonSelectedCards = new List<BattleCardBase>(SelectCardList.Except(SelectedCardList));
                for (int i = 0; i < nonSelectedCards.Count; i++)
                {
                    nonSelectedCards[i].BattleCardView.ShowInHandFrameEffect(false);
                }
            }
            else
            {
                for (int i = 0; i < SelectCardList.Count; i++)
                {
                    SelectCardList[i].BattleCardView.ShowInHandFrameEffect(true);
                }
            }
        }

        public void StopFusionUI()
        {
            // Hides every pooled check, including ones not used by the current selection.
            foreach (var check in _choiceCheck)
            {
                check.SetActive(false);
            }
            
            // 観戦中は作成していないのでnullチェック
            if (!GameMgr.GetIns().IsWatchBattle && _decisionButton != null)
            {
                _decisionButton.gameObject.SetActive(false);
            }
            // Also hides any alert shown by StartShowFusionUI.
            HideAlertDialogue();
        }

        /// <summary>
        /// スキルの実行時に合成する時、合成に使用するカードを消す演出を再生する
        /// </summary>
        /// <returns>演出終了判定で使われる演出のクラス</returns>
        /// <param name="selectedCards">合成に使うカードのリスト</param>
        public VfxBase RemoveFusionSelectedCardFromHand(List<BattleCardBase> selectedCards)
        {
            // A sequential wrapper around one parallel player, so all the removals start together.
            var removeHandParallelPlayer = SequentialVfxPlayer.Create();
            var vfxPlayer = ParallelVfxPlayer.Create();

            for (int i = 0; i < selectedCards.Count; i++)
            {
                // The cards leave the candidate list and lose their frame effect at once; only the
                // removal from the hand view waits for the sequence.
                SelectCardList.Remove(selectedCards[i]);
                // Declared inside the loop, so each closure captures its own card view.
                var cardView = selectedCards[i].BattleCardView;
                cardView.ShowInHandFrameEffect(false);
                vfxPlayer.Register(InstantVfx.Create(() =>
                {
                    HandView.RemoveCardFromView(cardView, FUSION_MOVE_WAIT_TIME);
                }));
            }

            removeHandParallelPlayer.Register(vfxPlayer);
            
            return removeHandParallelPlayer;
        }

        /// <summary>
        /// 場に戻っていくスキルの実行者を手札に戻す
        /// </summary>
        /// <returns>演出終了判定で使われる演出のクラス</returns>
        /// <param name="fusionCardView">手札に戻すカードのコンポーネント</param>
        public virtual VfxBase ReturnActCardAfterFusion(IBattleCardView fusionCardView, bool isFusionMetamorphose = false)
        {
            // Recovery and virtual battles skip the whole animation.
            if (BattleManagerBase.GetIns().IsRecovery || BattleManagerBase.GetIns().IsVirtualBattle)
                return NullVfx.GetInstance();
            
            // Order: optional fusion effect, 0.3 s wait, card info shown, card moved back to the
            // hand and out of the queue, 0.2 s wait, layer restored, 0.2 s wait.
            var playFusionEffect = SequentialVfxPlayer.Create();
            if (!isFusionMetamorphose)
            {
                // 合成エフェクトを再生
                var effectVfx = new LoadAndPlayEffectVfx(FUSION_EFFECT_PATH, FUSION_SE_PATH, fusionCardView.Transform);
                playFusionEffect.Register(effectVfx);
                // Runs after the effect VFX so the loaded effect object exists; it is moved to
                // layer 31 and turned to match the card.
                playFusionEffect.Register(InstantVfx.Create(() =>
                {
                    GameObject effect = effectVfx.PlayEffectAndSeVfxData.GetLoadedGameObject();
                    MotionUtils.SetLayerAll(effect, 31);
                    // カードと同じ角度に調整
                    effect.transform.eulerAngles = fusionCardView.Transform.eulerAngles;
                }));
            }
            // エフェクト再生後、カードを表示するまでのウェイト
            playFusionEffect.Register(WaitVfx.Create(FUSION_EFFECT_WAIT_TIME));
            // カードを表示
            playFusionEffect.Register(fusionCardView.ShowHandCardInfo(false, true));
            playFusionEffect.Register(InstantVfx.Create(() =>
            {
                var playCardObj = fusionCardView.GameObject;
                MotionUtils.SetLayerAll(playCardObj, 31); // ShowHandCardInfoでリソースにあるレイヤーに変更しているので戻す
                // The coroutine is stopped before the queue removal so it cannot put the card back
                // in the queue.
                playCardObj.transform.SetParent(HandDeck.transform);

                if (fusionCardView._waitUntilCardIsInQueueCoroutine != null)
                {
                    BattleCoroutine.GetInstance().StopCoroutine(fusionCardView._waitUntilCardIsInQueueCoroutine);
                }

                // キューから取り除く
                PlayQueueView.RemoveCardFromView(fusionCardView, true);
                // 手札の表示を開ける
                HandView.UnhideCardFromView(fusionCardView, FUSION_CARD_HAND_BACK_TIME);
                // 移動可否を更新
                fusionCardView.UpdateMovability();
            }));
            // カードが移動し終わるまで待つ
            playFusionEffect.Register(WaitVfx.Create(0.2f));
            playFusionEffect.Register(InstantVfx.Create(() =>
            {
                var playCardObj = fusionCardView.GameObject;
                // The object is deactivated during the layer change to CARD_FRONT and reactivated
                // afterwards.
                playCardObj.SetActive(false);
                MotionUtils.SetLayerAll(playCardObj, (int)Global.Layer.CARD_FRONT);
                playCardObj.SetActive(true);
            }));
            playFusionEffect.Register(WaitVfx.Create(0.2f));

            return playFusionEffect;
        }

        /// <summary>
        /// 合成前の演出
        /// </summary>
        /// <param name="fusionCard">合成カードデータ</param>
        /// <param name="ingredientCards">素材カードデータリスト</param>
        public virtual VfxBase CreateBeforeFusionVfx(BattleCardBase fusionCard, List<BattleCardBase> ingredientCards)
        {
            // サブクラスで作成
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// 選択効果の発動直後に手札から消す(カードの表示と手札の位置を変える)
        /// </summary>
        public virtual VfxBase StartShowChoice(BattleCardBase actCard, SkillBase choiceSkill, List<BattleCardBase> choiceCards, bool isEvol, BattleCardBase accelerateCard, bool isChoiceBrave)
        {
            // The choice cards are copied into SelectCardList so the choice buttons and checks
            // index the same order.
            if (OnSelect != null)
            {
                OnSelect();
            }
            var battleMgr = BattleMgr;
            ParallelVfxPlayer parallelPlayer = ParallelVfxPlayer.Create();
            SelectCardList = choiceCards.ToList();

            // Only a hand card is hidden, removed from the queue and given the full choice cancel;
            // that queue removal waits until the returned sequence plays.
            if (actCard.IsInHand)
            {
                HandView.HideCardFromView(actCard.BattleCardView);

                parallelPlayer.Register(
                    InstantVfx.Create(() =>
                        {
                            actCard.SelfBattlePlayer.BattleView.PlayQueueView.RemoveCardFromView(actCard.BattleCardView, false);
                        }
                    )
                );

                // Handlers accumulate with += until CancelPlayCard invokes and clears them.
                OnCancelSkillTargetSelect += GetChoiceCancelAction(actCard, choiceCards);
            }
            else if (!isEvol && !isChoiceBrave)
            {
                // 手札から出したスキルじゃないと時は選択対象キャンセル時にチョイスしたカードを消す処理だけ登録
                OnCancelSkillTargetSelect += (isNewReplayMoveTurn) =>
                {
                    SequentialVfxPlayer player = SequentialVfxPlayer.Create();

                    player.Register(
                        InstantVfx.Create(() =>
                            {
                                ChoiceUtility.StopChoiceEffects(choiceCards);

                                foreach (var card in choiceCards)
                                {
                                    var cardObj = card.BattleCardView.GameObject;
                                    cardObj.transform.SetParent(battleMgr.ChoiceCardHolder.transform);
                                    iTween.Stop(cardObj);
                                    cardObj.SetActive(false);
                                }
                            }
                        )
                    );

                    battleMgr.VfxMgr.RegisterSequentialVfx(player);
                };
            }

            StartChoiceSelectVfx startChoiceSelect = new StartChoiceSelectVfx(actCard, choiceCards, choiceSkill, accelerateCard, actCard.IsInHand, isEvol, isChoiceBrave);
            parallelPlayer.Register(startChoiceSelect);
            parallelPlayer.Register(HandView.HandUnfocus());

            // Set immediately; unlike StartShowSelect, hand playability is refreshed with false
            // and not inside the sequence.
            IsSelecting = true;
            _battlePlayer.UpdateHandCardsPlayability(false);

            return parallelPlayer;
        }

        /// <summary>
        /// チョイスで変身したカードをキャンセルする（スキル対象）
        /// </summary>
        public void SetCancelSkillChoiceTransformCards(BattleCardBase actCard, BattleCardBase transformCard)
        {
            // Feeds the skill-target cancel event; SetCancelPlayChoiceTransformCards builds the
            // same handler but feeds the play cancel event.
            OnCancelSkillTargetSelect += GetCancelActionSkillTargetSelectByChoiceTransformedCard(actCard, transformCard);
        }

        /// <summary>
        /// チョイスで変身したカードをキャンセルする（ネクサス（場に出るカードタイプ）の使用対象を決定するとき用）
        /// </summary>
        public void SetCancelPlayChoiceTransformCards(BattleCardBase actCard, BattleCardBase transformCard)
        {
            OnCancelPlayCard += GetCancelActionSkillTargetSelectByChoiceTransformedCard(actCard, transformCard);
        }

        /// <summary>
        /// チョイスで作成されたカードをキャンセルする（プレイキャンセル時）
        /// </summary>
        public void SetCancelPlayCardWithChoice(BattleCardBase actCard, List<BattleCardBase> choiceCards)
        {
            // Same handler as the in-hand choice path of StartShowChoice, but tied to cancelling
            // the play.
            OnCancelPlayCard += GetChoiceCancelAction(actCard, choiceCards);
        }

        /// <summary>
        /// チョイスで変身したカードをキャンセルする
        /// </summary>
        public System.Action<bool> GetCancelActionSkillTargetSelectByChoiceTransformedCard(BattleCardBase actCard, BattleCardBase transformCard)
        {
            // The returned handler does nothing until invoked; then it registers the cancel VFX as
            // immediate.
            return (isNewReplayMoveTurn) =>
            {
                var vfx = new CancelChoiceTransformSkillTargetSelectVfx(actCard, transformCard, isNewReplayMoveTurn);
                BattleMgr.VfxMgr.RegisterImmediateVfx(vfx);
            };
        }

        /// <summary>
        /// 選択スキルの取消時の処理を生成
        /// </summary>
        public System.Action<bool> GetChoiceCancelAction(BattleCardBase actCard, List<BattleCardBase> choiceCards)
        {
            // Work before the sequence runs at invocation: a non-class act card is forced out of
            // the queue, shown with its wrap hidden, and moved to the first choice card's
            // position; with no choice cards it keeps its position.
            Action<bool> action = (isNewReplayMoveTurn) =>
            {
                SequentialVfxPlayer player = SequentialVfxPlayer.Create();

                if (!(actCard is ClassBattleCardBase))
                {
                    PlayQueueView.ForceRemoveCardFromView(actCard.BattleCardView);
                    actCard.BattleCardView.GameObject.SetActive(true);
                    actCard.BattleCardView.CardWrapObject.SetActive(false);

                    if (choiceCards.Count > 0)
                    {
                        actCard.BattleCardView.GameObject.transform.position = choiceCards[0].BattleCardView.GameObject.transform.position;
                    }
                }

                player.Register(
                    InstantVfx.Create(() =>
                    {
                        // 逆回し再生の炎エフェクトをstopEffect
                        ChoiceUtility.StopChoiceEffects(choiceCards);
                        if (!(actCard is ClassBattleCardBase))
                        {
                            HandView.UnhideCardFromView(actCard.BattleCardView, CHOICE_CANCEL_CARD_TURN_TIME);
                        }

                        // A hand card's slot comes from its index in its owner's hand list;
                        // otherwise Vector3.zero, which as a local position means the hand grid's
                        // origin.
                        Vector3 cardPos = actCard.IsInHand ? HandControl.GetHandCardPos(actCard.SelfBattlePlayer.HandCardList.IndexOf(actCard)) : Vector3.zero;

                        foreach (var card in choiceCards)
                        {
                            var cardObj = card.BattleCardView.GameObject;
                            cardObj.SetActive(true);
                            cardObj.transform.SetParent(HandDeck.transform);
                            iTween.Stop(cardObj);

                            // 手札に加えられるフェイズで移動する
                            var moveToHand = iTween.Hash(
                                                 "position", cardPos,
                                                 "time", 0.3f,
                                                 "islocal", true,
                                                 "easetype", iTween.EaseType.easeInOutQuad);
                            // The move lasts 0.3 s, but the cards are stowed after
                            // CHOICE_CANCEL_CARD_MOVE_TIME (0.1 s), whose iTween.Stop ends the
                            // move early.
                            iTween.MoveTo(cardObj, moveToHand);

                            // 少し遅らせて回転を始めるために、別々に行う
                            var turnToHand = iTween.Hash(
                                                 "rotation", CARD_REVERSE_Y,
                                                 "time", 0.1f,
                                                 "islocal", true,
                                                 "easetype", iTween.EaseType.easeInOutQuad);
                            iTween.RotateTo(cardObj, turnToHand);
                        }
                    })
                );

                // The wait separates the choice cards' move from the act card's flip back to
                // face-up.
                player.Register(WaitVfx.Create(CHOICE_CANCEL_CARD_MOVE_TIME));

                player.Register(
                    InstantVfx.Create(() =>
                    {
                        // A hand card's wrap is shown face-down at 180 degrees and turned to zero
                        // over CHOICE_CANCEL_CARD_TURN_TIME.
                        if (actCard.IsInHand)
                        {
                            actCard.BattleCardView.CardWrapObject.SetActive(true);
                            var cardWrapObj = actCard.BattleCardView.CardWrapObject;
                            cardWrapObj.transform.eulerAngles = CARD_REVERSE_Y;
                            iTween.Stop(cardWrapObj, "rotate");

                            var turnCardToFront = iTween.Hash(
                                                      "rotation", Vector3.zero,
                                                      "time", CHOICE_CANCEL_CARD_TURN_TIME,
                                                      "islocal", true,
                                                      "easetype", iTween.EaseType.easeInOutQuad);
                            iTween.RotateTo(cardWrapObj, turnCardToFront);
                        }

                        // 選択用カードを待機場所へ
                        foreach (var card in choiceCards)
                        {
                            var cardObj = card.BattleCardView.GameObject;

                            cardObj.transform.SetParent(BattleMgr.ChoiceCardHolder.transform);
                            iTween.Stop(cardObj);
                            iTween.Stop(card.BattleCardView.CardWrapObject);

                            cardObj.SetActive(false);
                        }
                    })
                );

                // Waits for that turn before resetting the wrap rotation to zero.
                player.Register(WaitVfx.Create(CHOICE_CANCEL_CARD_TURN_TIME));

                if (!(actCard is ClassBattleCardBase))
                {
                    player.Register(
                        InstantVfx.Create(() =>
                        {
                            if (actCard.BattleCardView.CardWrapObject != null)
                            {
                                actCard.BattleCardView.CardWrapObject.transform.eulerAngles = Vector3.zero;
                            }
                        }
                        )
                    );
                }
                // Registered as immediate when the handler is invoked.
                BattleMgr.VfxMgr.RegisterImmediateVfx(player);
            };
            return action;
        }

        // 選択スキルの選択肢
        public virtual void ShowChoiceSelectUI(BattleCardBase actCard, IList<BattleCardBase> choiceCards, SkillBase skill, bool isEvolve, bool isChoiceBrave)
        {
            BattleManagerBase battleMgr = BattleMgr;

            // 観戦の場合は生成しない
            if (!GameMgr.GetIns().IsWatchBattle)
            {
                string choiceButtonPath = "UI/Battle/ChoiceSelectButton";
                // Creates only the missing buttons: 3 choices with 1 pooled button create 2; a
                // larger pool makes this negative and the loop does not run.
                int UseCreateCount = choiceCards.Count - _choiceButtons.Count;
                PrefabMgr prefabMgr = GameMgr.GetIns().GetPrefabMgr();
                for (int i = 0; i < UseCreateCount; ++i)
                {
                    prefabMgr.Load(choiceButtonPath);
                    GameObject choiceButton = NGUITools.AddChild(battleMgr.BtlUIContainer, prefabMgr.Get(choiceButtonPath));
                    _choiceButtons.Add(choiceButton);
                }
            }

            CreateChoiceCheck(choiceCards);

            if (!GameMgr.GetIns().IsWatchBattle)
            {
                // Layout positions are computed for the choice count, so position i, button i and
                // card i line up.
                IList<Vector3> cardCentersCutin = SkillSelectHandCardsVfx.CalculatePositions(choiceCards.Count, true);
                var cutinCamera = battleMgr.Camera.m_CutInCamera.gameObject.GetComponent<Camera>();
                var cinCinTransform = battleMgr.CutInContainer.transform;

                var uiCamera = UIManager.GetInstance().getCamera();

                for (int i = 0; i < choiceCards.Count; i++)
                {
                    var choiceButton = _choiceButtons[i];
                    var choiceButtonTransform = choiceButton.transform;
                    choiceButtonTransform.SetParent(battleMgr.BtlUIContainer.transform, true);

                    var cardCenterCutin = cinCinTransform.TransformPoint(cardCentersCutin[i]);
                    var cardYTranslationCutin = cinCinTransform.TransformPoint(CHOICE_BUTTON_POSITION);

                    var updater = choiceButton.AddMissingComponent<UpdatePositionWithFunc>();
                    // Recomputed on each call: the card centre and the offset are projected to the
                    // screen through the cut-in camera, turned into UI-camera world points, and
                    // added together.
                    updater.GetPosition = () =>
                    {
                        var cardCenterScreen = cutinCamera.WorldToScreenPoint(cardCenterCutin);
                        var cardYTranslationScreen = cutinCamera.WorldToScreenPoint(cardYTranslationCutin);

                        var cardYTranslationUi = UIManager.GetInstance().getCamera().ScreenToWorldPoint(cardYTranslationScreen);

                        return uiCamera.ScreenToWorldPoint(cardCenterScreen) + cardYTranslationUi;
                    };

                    choiceButtonTransform.position = updater.GetPosition();

                    choiceButton.SetActive(true);

                    // ちょいスの選択ボタン表示設定
                    UIButton button = choiceButton.GetComponent<UIButton>();
                    // Every reused button is reset to enabled and ungreyed first, so state left by
                    // an earlier choice-brave selection does not carry over.
                    button.normalSprite = "btn_common_02_m2_off";
                    button.pressedSprite = "btn_common_02_m2_on";
                    choiceButton.GetComponent<UILabel>().text = Data.SystemText.Get("Arena_0029");
                    button.isEnabled = true;
                    UIManager.SetObjectToGrey(button.gameObject, false);

                    // Only in choice-brave mode is a card that cannot be played that way disabled
                    // and greyed.
                    if (isChoiceBrave && !choiceCards[i].CanPlayAsChoiceBraveCard)
                    {
                        button.isEnabled = false;
                        UIManager.SetObjectToGrey(button.gameObject, true);
                    }
                }
            }

            int cardNumberOfCostCards = ChoiceUtility.GetNumberOfCardsToSelect(skill);
            // The alert starts at count 0 with the number of cards to select taken from the skill.
            ShowChoiceAlert(actCard, isEvolve, 0, cardNumberOfCostCards);

            var battlePlayerFrameController = battleMgr.BattlePlayer.ClassInformationUIController;
            battlePlayerFrameController.SetTouchable(false);
            battlePlayerFrameController.HideOtherInfomation();

            var enemyFrameController = battleMgr.BattleEnemy.ClassInformationUIController;
            enemyFrameController.SetTouchable(false);
            enemyFrameController.HideOtherInfomation();
        }

        // 選択後の表示を元に戻す
        public void StopChoiceSelectUI()
        {
            BattleManagerBase battleMgr = BattleMgr;

            // Hides the alert and all pooled buttons and checks, reverses the overlay background
            // and makes both class frames touchable again.
            HideAlertDialogue();

            for (int i = 0; i < _choiceButtons.Count; i++)
            {
                _choiceButtons[i].SetActive(false);
            }
            for (int i = 0; i < _choiceCheck.Count; i++)
            {
                _choiceCheck[i].SetActive(false);
            }

            battleMgr.SubUIOverLayBG.PlayReverse();

            var battlePlayerFrameController = battleMgr.BattlePlayer.ClassInformationUIController;
            battlePlayerFrameController.SetTouchable(true);

            var enemyFrameController = battleMgr.BattleEnemy.ClassInformationUIController;
            enemyFrameController.SetTouchable(true);
        }

        /// <summary>
        /// Each flag skips one step; popUpClose defaults to false, so popups stay open unless
        /// asked, while the detail reset, drag-arrow stop and side-log removal run by default.
        /// </summary>
        public void AllClear(bool popUpClose = false, bool isRemoveSideLog = true, bool isStopDrag = true, bool isResetDetail = true)
        {
            if (isResetDetail)
            {
                BattleMgr.TouchControl.ResetDetail();
            }

            HideAlertDialogue();

            if (isStopDrag)
            {
                DragArrowStop(BattleMgr);
            }

            AttackSelectControl.CancelAttackSelect(false, BattleMgr.BattleEnemy);
            ReleaseLockOnTarget();

            if (popUpClose && PopUpPanelList.Count > 0)
            {
                for (int i = 0; i < PopUpPanelList.Count; i++)
                {
                    PopUpPanelList[i].Close();
                }
            }

            if (isRemoveSideLog)
            {
                BattleMgr.PSideLogControl.RemoveAllLog();
                BattleMgr.ESideLogControl.RemoveAllLog();
                if (GameMgr.GetIns().IsAdminWatch)
                {
                    // The third side log is cleared only in admin watch mode.
                    BattleMgr.ESelectSkillSideLogControl.RemoveAllLog();
                }
            }
        }

        public virtual void ReleaseLockOnTarget()
        {
            m_CurrentTarget = null;
            LockOnEffectOff();
        }

        // 指定したインデックスのちょいすボタン取得用
        public UIButton GetChoiceButtonFromIndex(int index)
        {
            return _choiceButtons[index].GetComponent<UIButton>();
        }

        public GameObject GetCheckFromIndex(int index)
        {
            // Returns null for an index at or beyond the pool size instead of throwing.
            if (index >= _choiceCheck.Count)
            {
                return null;
            }

            return _choiceCheck[index];
        }

        public void LockOnEffectOff()
        {
            // Does nothing in watch battles or when the player from GetBattlePlayer(false) has its
            // own turn.
            if (GameMgr.GetIns().IsWatchBattle || BattleMgr.GetBattlePlayer(false).IsSelfTurn)
            {
                return;
            }

            GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_CARD_TARGET_1);
        }

        public void DragArrowStop(BattleManagerBase battleMgr)
        {
            // Same guard as LockOnEffectOff; the VFX is built with the given manager but
            // registered with BattleMgr.
            if (GameMgr.GetIns().IsWatchBattle || BattleMgr.GetBattlePlayer(false).IsSelfTurn)
            {
                return;
            }

            VfxBase stopArrowVfx = new StopArrowMoveVfx(battleMgr);
            BattleMgr.VfxMgr.RegisterImmediateVfx(stopArrowVfx);
        }

        public bool IsShowingAlert()
        {
            // No alert object counts as not showing.
            if (BattleMgr.AlertDialogue == null)
            {
                return false;
            }

            return BattleMgr.AlertDialogue.gameObject.activeSelf;
        }

        /// <summary>
        /// Hides any active alert; the overload below hides only the given alert type, and both do
        /// nothing when no alert is showing.
        /// </summary>
        public void HideAlertDialogue()
        {
            if (IsShowingAlert())
            {
                PanelMgr.AlertActionFalse();
            }
        }

        public void HideAlertDialogue(PanelMgr.BattleAlertType alertType)
        {
            if (IsShowingAlert())
            {
                PanelMgr.Hide(alertType);
            }
        }

        protected void CreateChoiceCheck(IList<BattleCardBase> choiceCards)
        {
            GameMgr.GetIns().GetPrefabMgr().Load(CHECK_PREFAB);

            // Starts at the current pool size, so a pool of 2 with 4 cards creates 2 more checks.
            for (int i = _choiceCheck.Count; i < choiceCards.Count; i++)
            {
                GameObject cheakObj = NGUITools.AddChild(BattleMgr.CutInContainer, GameMgr.GetIns().GetPrefabMgr().Get(CHECK_PREFAB));
                cheakObj.transform.localScale = CHECK_SCALE;
                UIManager.GetInstance().AttachAtlas(cheakObj, true);  // atlasの読み込みに失敗するので
                _choiceCheck.Add(cheakObj);
            }

            var cutinCamera = BattleMgr.Camera.m_CutInCamera.gameObject.GetComponent<Camera>();

            for (int i = 0; i < _choiceCheck.Count; i++)
            {
                GameObject check = _choiceCheck[i];
                // Every check is hidden; callers show them later.
                check.SetActive(false);
                // Only checks with a matching card get new position functions; extra ones keep
                // their old bindings while hidden.
                if (i < choiceCards.Count)
                {
                    UpdatePositionWithFunc dynUpdater = check.AddMissingComponent<UpdatePositionWithFunc>();

                    GameObject cardView = choiceCards[i].BattleCardView.GameObject;
                    // The point is an offset of CHECK_TRANSLATE along the reversed camera-to-card
                    // direction, passed through the card's TransformPoint, and the rotation
                    // follows the card, so the check keeps tracking the card as it moves.
                    dynUpdater.GetPosition = () => { return cardView.transform.TransformPoint(-((cardView.transform.position - cutinCamera.transform.position).normalized) * CHECK_TRANSLATE); };
                    dynUpdater.GetRotation = () => { return cardView.transform.eulerAngles; };
                }
            }
        }

        public void ShowChoiceAlert(BattleCardBase card, bool isEvolve, int count, int max)
        {
            // New replays always show the fixed message with no counter.
            if (GameMgr.GetIns().IsNewReplayBattle)
            {
                ShowAlert(PanelMgr.BattleAlertType.SelectChoiceCard, false, Data.SystemText.Get("Battle_0501"));
                return;
            }

            SkillCollectionBase skills = isEvolve ? card.EvolutionSkills : card.Skills;

            var battlePlayerRoInfoPair = new BattlePlayerReadOnlyInfoPair(card.SelfBattlePlayer, card.OpponentBattlePlayer);
            var options = new SkillConditionCheckerOption();
            // Only skills whose conditions pass without a chosen card decide the text.
            List<SkillBase> availabeSkills = skills.Where(s => s.CheckConditionWithoutChosenCard(battlePlayerRoInfoPair, options, true)).ToList();

            // A counter is appended only when more than one card is to be selected: count 0 and
            // max 3 give " (1/3)".
            string cardPos = (max > 1) ? string.Format(" ({0}/{1})", count + 1, max) : "";
            string NonAdminMessage = card.IsPlayer ? Data.SystemText.Get("Battle_0501") : Data.SystemText.Get("Battle_0502");

            // The first matching skill kind in this order picks the text; if none matches, no
            // alert is shown. Watch battles show one of two texts depending on whether the card
            // belongs to the player.
            if (availabeSkills.Any(s => s is Skill_evolve_to_other))
            {
                ShowAlert(PanelMgr.BattleAlertType.SelectChoiceCard, false,
                            GameMgr.GetIns().IsWatchBattle ? NonAdminMessage : (Data.SystemText.Get("Battle_0517") + cardPos));
            }
            else if (availabeSkills.Any(s => s is Skill_transform))
            {
                ShowAlert(PanelMgr.BattleAlertType.SelectChoiceCard, false,
                            GameMgr.GetIns().IsWatchBattle ? NonAdminMessage : (Data.SystemText.Get("Battle_0491") + cardPos));
            }
            else if (availabeSkills.Any(s => s is Skill_summon_token))
            {
                ShowAlert(PanelMgr.BattleAlertType.SelectChoiceCard, false,
                            GameMgr.GetIns().IsWatchBattle ? NonAdminMessage : (Data.SystemText.Get("Battle_0493") + cardPos));
            }
            else if (availabeSkills.Any(s => s is Skill_token_draw))
            {
                ShowAlert(PanelMgr.BattleAlertType.SelectChoiceCard, false,
                            GameMgr.GetIns().IsWatchBattle ? NonAdminMessage : (Data.SystemText.Get("Battle_0494") + cardPos));
            }
            else if (availabeSkills.Any(s => s is Skill_update_deck))
            {
                ShowAlert(PanelMgr.BattleAlertType.SelectChoiceCard, false,
                            GameMgr.GetIns().IsWatchBattle ? NonAdminMessage : (Data.SystemText.Get("Battle_0505") + cardPos));
            }
            else if (availabeSkills.Any(s => s.OnWhenChoiceBrave != 0))
            {
                ShowAlert(PanelMgr.BattleAlertType.SelectChoiceBraveCard, false,
                            GameMgr.GetIns().IsWatchBattle ? NonAdminMessage : (Data.SystemText.Get("Battle_0521") + cardPos));
            }
        }

        /// <summary>
        /// CancelPlayCard runs first, which also fires and clears both cancel events; the card is
        /// then taken out of the queue again and moved back into this view's hand.
        /// </summary>
        protected void ForceRemoveQueue(BattleCardBase card)
        {
            var cardView = card.BattleCardView;

            CancelPlayCard(card, false, false);
            BattleCoroutine.GetInstance().StopCoroutine(cardView._waitUntilCardIsInQueueCoroutine);
            PlayQueueView.RemoveCardFromView(cardView, false);

            GameObject cardObject = cardView.GameObject;
            cardObject.SetActive(false);
            cardObject.transform.SetParent(HandDeck.transform);
            MotionUtils.SetLayerAll(cardObject, (int)Global.Layer.CARD_FRONT);
            cardObject.SetActive(true);

            HandView.UnhideCardFromView(cardView, 0.2f);
        }

        /// <summary>
        /// Every hand card that has entered the play queue is forced back, then the setting flags
        /// are reset.
        /// </summary>
        public void ForceStopShowSelect()
        {
            for (int i = 0; i < _battlePlayer.HandCardList.Count; ++i)
            {
                if (_battlePlayer.HandCardList[i].BattleCardView._hasCardEnteredPlayQueue)
                    ForceRemoveQueue(_battlePlayer.HandCardList[i]);
            }

            DisableSettingFlag();
        }
        
        /// <summary>
        /// Fixed true; there is no setter.
        /// </summary>
        public static bool AlwaysShowStatusPanel {
            get { return true; }
        }

        public virtual void HideTurnEndButton()
        {
            TurnEndButtonUI.HideBtn();
        }

        /// <summary>
        /// 選択発動で使うオブジェクトのセット
        /// </summary>
        public abstract void RegisterPlayCard(BattleCardBase actCard);

        /// <summary>
        /// Alertを表示する
        /// </summary>
        public void ShowAlert(PanelMgr.BattleAlertType AlertType, bool isClass = false, string text = null)
        {
            PanelMgr.ShowAlert(AlertType, isClass, text);
        }

        /// <summary>
        /// カードタッチ時のAlertを表示する
        /// </summary>
        public bool ShowAlertMessageTouchCard(ref BattleCardBase hitCard, ref BattleManagerBase battleMgr)
        {
            return PanelMgr.ShowAlertTouchCard(ref hitCard, ref battleMgr);
        }

        public VfxBase HandFocus()
        {
            return HandView.HandFocus();
        }

        /// <summary>
        /// Returns a no-op when not touchable; the base IsTouchable returns false, so without an
        /// override this never unfocuses.
        /// </summary>
        public VfxBase HandUnfocus()
        {
            if (!IsTouchable())
            {
                return NullVfx.GetInstance();
            }

            return HandView.HandUnfocus();
        }

        public VfxBase RearrangeHand()
        {
            return HandView.FocusRearrangeHandHand();
        }

        /// <summary>
        /// The flag changes only when the returned VFX plays, not when it is created.
        /// </summary>
        public VfxBase SetIsNowTurnEnd(bool flg)
        {
            return InstantVfx.Create(() =>
            {
                IsNowTurnEnd = flg;
            });
        }

        public IList<BattleCardBase> GetSelectCardList()
        {
            // Returns the live list, not a copy.
            return SelectCardList;
        }

        public void ClearSelectCardList()
        {
            SelectCardList.Clear();
        }

        public void SetSelectCardList(List<BattleCardBase> list)
        {
            // Stores the caller's list by reference, so later changes through either reference
            // affect both.
            SelectCardList = list;
        }

        public void ClearSelectSkillActCard()
        {
            _selectSkillActCard = null;
        }

        /// <summary>
        /// The base view is never touchable; this also gates HandUnfocus and the menu re-enable in
        /// CreateStopShowSelectVfx.
        /// </summary>
        public virtual bool IsTouchable()
        {
            return false;
        }
        
        public abstract VfxBase RecoveryInHandCards();

        public VfxBase RecoveryInPlayCards()
        {
            ParallelVfxPlayer player = ParallelVfxPlayer.Create();
            int index = 0;


            // Each card gets its position in InPlayCards order as its index.
            foreach (BattleCardBase card in _battlePlayer.InPlayCards)
            {
                player.Register(card.RecoveryInPlay(index));

                index++;
            }

            // Card resources load first, then all in-play restores run in parallel.
            return SequentialVfxPlayer.Create(new VfxBase[]
            {
                BattleMgr.LoadCardResources(_battlePlayer.InPlayCards.ToList(), true),
                player
            });
        }

        public virtual VfxBase RecoveryBattleUI()
        {
            // Assigned immediately from whether it is this player's turn, before the returned VFX
            // plays.
            _battlePlayer.IsChoiceBraveEffectTiming = _battlePlayer.IsSelfTurn;

            // PP and BP are touched with zero amounts alongside the immediate UI display, and the
            // common panel is hidden.
            return ParallelVfxPlayer.Create(
                OpeningVfx.ShowBattleUIImmediatelyVfx(_battlePlayer, false, false, false),
                _battlePlayer.UsePp(0, false),
                _battlePlayer.AddBp(0),
                InstantVfx.Create(HideCommonPanel)
            );
        }

        public abstract VfxBase UpdateHandsSelectState(bool isSelecting);

        public abstract void SetTouchable(bool enable);

        public abstract void DisableSettingFlag();

        public Vector3 GetPPLabelPosition()
        {
            // Falls back to Vector3.zero when Setup has not assigned the status panel.
            if (StatusParentPanel != null)
            {
                return StatusParentPanel.GetComponent<PlayerStatusPanelControl>().PPLabelPosition;
            }

            return Vector3.zero;
        }

        public virtual Vector3 GetBPLabelPosition()
        {
            return Vector3.zero;
        }

        public VfxBase RecoveryClassAndInPlayCardAttachSkillEffect()
        {
            // Each attached skill on the class and in-play cards loads its 2D effect and sound,
            // and all loads run in parallel.
            var parallel = ParallelVfxPlayer.Create();

            for (int i = 0; i < _battlePlayer.ClassAndInPlayCardList.Count(); i++)
            {
                var card = _battlePlayer.ClassAndInPlayCardList[i];
                for (int j = 0; j < card.Skills.Count(); j++)
                {
                    var skill = card.Skills.ElementAt(j);

                    if (skill.IsAttachedSkill)
                    {
                        string effectPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(skill.SkillPrm.buildInfo._effectPath, Cute.ResourcesManager.AssetLoadPathType.Effect2D);
                        var vfx = skill.SkillPrm.resourceMgr.LoadEffectBattle(effectPath, skill.SkillPrm.buildInfo._effectPath, skill.SkillPrm.buildInfo._sePath);
                        parallel.Register(vfx);
                    }
                }
            }

            return parallel;
        }
        
        /// <summary>
        /// Base views restore nothing for mulligan or turn start.
        /// </summary>
        public virtual VfxBase RecoveryMulligan()
        {
            return NullVfx.GetInstance();
        }

        public virtual VfxBase RecoveryTurnStart()
        {
            return NullVfx.GetInstance();
        }

        public abstract SideLogControl GetSideLogControl(bool isSkillTargetSelect);

        protected PanelMgr PanelMgr { get { return BattleMgr.PanelMgr; } }

        public virtual void ClearPlayQueue()
        {
        }

        /// <summary>
        /// 共通設定パネルを表示
        /// </summary>
        public virtual void ShowCommonPanel()
        {
        }

        /// <summary>
        /// 共通設定パネルを非表示
        /// </summary>
        public virtual void HideCommonPanel()
        {
            CommonPanel.SetActive(false);
        }

        public abstract VfxBase HideCardAttackEffects(IList<BattleCardBase> _targetCards);

        /// <summary>
        /// 攻撃するカードの浮遊動作を止める演出のVFPを生成
        /// </summary>
        /// <returns>浮遊カードの動作を止める演出</returns>
        public VfxBase CreateStopAttackFloatVfx(IBattleCardView battleCardView)
        {
            // Stops every tween on the card's wrap object when the VFX plays.
            return InstantVfx.Create(() =>
            {
                iTween.Stop(battleCardView.CardWrapObject);
            });
        }

        public virtual VfxBase PrepareCardsForAttackSequenceVfx(IBattleCardView attackInitiator, IBattleCardView attackTarget)
        {
            // 予測中は演出しない
            if (BattleManagerBase.IsForecast)
            {
                return NullVfx.GetInstance();
            }

            // The attack pair is removed before the float of each card is stopped, in that order.
            return SequentialVfxPlayer.Create(new[]
            {
                AttackSelectControl.RemoveAttackPairVfx(attackInitiator, attackTarget),
                CreateStopAttackFloatVfx(attackInitiator),
                CreateStopAttackFloatVfx(attackTarget)
            });
        }

        /// <summary>
        /// Factory called from the base constructor; a derived class can override it to supply
        /// another control.
        /// </summary>
        protected virtual AttackSelectControl CreateAttackSelectControl()
        {
            return new AttackSelectControl();
        }
    }
}
