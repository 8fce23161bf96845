/*
 * Runs the local player's side of the battle screen. It handles the card detail and sub-detail
 * panels, the attack arrow and hand-card drag visuals, the turn-end button and its confirmation,
 * keyword highlighting inside card text, the retire and fusion dialogs, and the choice-brave
 * button used in Avatar format. Most visual work is wrapped in Vfx objects and registered on
 * BattleMgr.VfxMgr, so it runs in the battle's effect queue instead of at once; touchability comes
 * from whether any CanNotTouchCardVfx there is still running. Detail requests go from
 * ShowDetailPanel or ShowDetailPanelList through ShowDetailCommon to OpenCardDetailList, which
 * records the open card so HideDetailPanel can close it later. Keyword handling finds underline-
 * or bold-tagged spans in NGUI label text, keeps only those in the master keyword dictionary, and
 * rewrites their color tags on press and release. Dialogs opened here are kept in PopUpPanelList
 * until they close.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using Cute;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    public partial class BattlePlayerView : BattlePlayerViewBase, IPlayerView, IBattlePlayerView
    {
        public bool moveSeFirst;
        /// <summary>
        /// Set true by ReverseDetailCard while a detail card flip is running and cleared by
        /// DetailReverseOver.
        /// </summary>
        public bool isDetailRotating;
        public bool _isEvolutionCardLanding;
        /// <summary>
        /// Layer of the first detail selection effect created outside watch battles; every later
        /// selection effect is moved onto this saved layer.
        /// </summary>
        private int? _detailEffectSavedLayer;
        private const int KEY_WORD_START = 0;
        private const int KEY_WORD_END = 1;
        private const int KEY_WORD_DIALOG_LINE_OBJECT = 0;
        /// <summary>
        /// NGUI color tag put around a keyword while it is pressed. SetKeyWordView also uses its
        /// absence to decide whether a trailing "[-][/b]" counts as a closing color tag.
        /// </summary>
        private const string KEY_WORD_PRESS_COLOR = "[00d2e4]";
        /// <summary>
        /// NGUI color tag restored when a keyword is released. It is also the default color for
        /// SetKeyWordLabelColor.
        /// </summary>
        public const string KEY_WORD_COLOR = "[ffcd45]";

        /// <summary>
        /// Scene object names the base view is given for this side's hand, field, cemetery and
        /// banish areas.
        /// </summary>
        protected override string HandDeckObjectName { get { return "HandDeck"; } }
        protected override string InPlayCardObjectName { get { return "FieldCard"; } }
        protected override string CemeteryObjectName { get { return "PlayerCemetery"; } }
        protected override string BanishObjectName { get { return "PlayerBanish"; } }

        #region プロパティ
        public Vector3 firstHitPoint = new Vector3(0, 0, 0);
        /// <summary>
        /// Read from BattleMgr on every access, so it always reflects the manager's current arrow
        /// control.
        /// </summary>
        private ArrowControl ArrowCtrl { get { return this.BattleMgr.ArrowControl; } }
        private SoundMgr SoundMgr { get { return GameMgr.GetIns ().GetSoundMgr (); } }
        /// <summary>
        /// Card shown in the main detail panel; HideDetailPanel hides the panel for it and clears
        /// it.
        /// </summary>
        public BattleCardBase DetailOpenCard { get; private set; } // DetailPanel用
        /// <summary>
        /// Card shown in the sub-detail panel, which is used for battle log and buff requests;
        /// HideSubDetailPanel clears it.
        /// </summary>
        public BattleCardBase SubDetailOpenCard { get; private set; } // SubDetailPanel用 (カード詳細拡大表示) 
        /// <summary>
        /// Instance of the card-move effect started by CardMoveEffectSwitch; HideModeEffect toggles
        /// it, and it is null while no move effect runs.
        /// </summary>
        public GameObject CardMoveEffect { get; set; }
        public bool IsMenuOpen { get; set; }
        public bool IsMenuCloseEscape { get; set; }
        public event System.Action OnOpenDetailPanel;
        public event System.Action OnOpenEvolveDialoguePanel;
        public event System.Action OnStartMoveCard;
        public event System.Action OnCancelMoveCard;
        public event System.Action OnLockOn;
        public event System.Action OnReleaseLockOn;
        public event System.Action OnRetire;
        /// <summary>
        /// Each subscriber reports whether its own condition allows ending the turn at once;
        /// CanPlayerEndTurnImmediately combines every result.
        /// </summary>
        public event System.Func<bool> OnCheckImmediateTurnEnd;
        public bool CanPlayerEndTurnImmediately
        {
            get
            {
                // True only when every subscribed check returns true; a single false result blocks
                // an immediate turn end.
                return OnCheckImmediateTurnEnd.GetAllFuncCallResults<bool>().All(condition => condition);
            }
        }
        public bool IsShowTurnEndDialogOfNotAttackingOrPlaying
        {
            get
            {
                // The plain turn-end confirmation applies only when the player has that
                // confirmation setting on and some check still says the turn should not end
                // immediately.
                return PlayerPrefsWrapper.GetBool (PlayerPrefsWrapper.CONFIRM_TURN_END) &&
                       !CanPlayerEndTurnImmediately;
            }
        }
        public bool IsShowTurnEndDialogOfNotUsingHeroSkill
        {
            get
            {
                // This confirmation applies only in Avatar format, with its setting enabled, while
                // the player can still play some choice-brave card.
                return Data.CurrentFormat == Format.Avatar &&
                       PlayerPrefsWrapper.GetBool (PlayerPrefsWrapper.CONFIRM_TURN_END_WITHOUT_USING_HERO_SKILL) &&
                       BattleMgr.BattlePlayer.CanPlayAnyChoiceBraveCard;
            }
        }
        public bool _isEvolutionSkillSelect { get; set; }
        public IList<BattleDialog> GetPopupPanelList{ get { return PopUpPanelList; } }
        public bool IsEvolutionStart { get; set; }
        public bool IsEvolutionVfx { get; set; }
        /// <summary>
        /// Assigned in Setup from the UI container; the choice-brave methods at the end of the
        /// class and CreateHandView depend on it.
        /// </summary>
        public PlayerChoiceBraveButtonUI PlayerChoiceBraveButtonUI { get; private set; }
        #endregion
        #region メソッド
        public BattlePlayerView(BattlePlayer battlePlayer) : base(battlePlayer)
        {
        }

        /// <summary>
        /// Moves the choice-brave button into the 3D container and places the turn-end button and
        /// common panel at fixed positions.
        /// </summary>
        public override void Setup(GameObject statusPanel, GameObject uiContainer, GameObject btlContainer, GameObject battle3DContainer)
        {
            // Resolved before base.Setup runs. CreateHandView below dereferences this property, so
            // it must be set before any hand view is created.
            PlayerChoiceBraveButtonUI = uiContainer.transform.Find("PlayerChoiceBraveBtn").GetComponent<PlayerChoiceBraveButtonUI>();
            PlayerChoiceBraveButtonUI.transform.parent = battle3DContainer.transform;
            // The button takes the 3D container's layer so it is drawn together with the other 3D
            // battle objects after reparenting.
            PlayerChoiceBraveButtonUI.gameObject.SetLayer(battle3DContainer.layer);

            base.Setup(statusPanel, uiContainer, btlContainer, battle3DContainer);

            // Keeps the global x and z of the button position but uses a fixed y of -200.
            PlayerChoiceBraveButtonUI.SetHbpButtonAnchor(Global.PLAYER_CHOICE_BRAVE_BUTTON_POSITION.x, -200f,
                Global.PLAYER_CHOICE_BRAVE_BUTTON_POSITION.z, battle3DContainer);

            // The turn-end button is reparented under the status panel's PP panel and placed at a
            // fixed local offset inside it.
            TurnEndBtn.transform.SetParent(statusPanel.transform.Find("AnchorB").Find("PPPanel").transform);
            TurnEndBtn.transform.localPosition = new Vector3(176.8f, -7.5f, 0);

            CommonPanel.transform.localPosition = new Vector3(-140f, -160f, 0f);

            // Clears any selection state left over, so ShowDetailPanel is not blocked from the
            // start.
            IsSelecting = false;
        }
        public override void ClearPlayQueue()
        {
            // Clears the queue by force, not through the queue's normal flow.
            PlayQueueView.ForceClearPlayQueue();
        }
        public override void ShowCommonPanel()
        {
            CommonPanel.SetActive(true);
        }
        /// <summary>
        /// カードをプレイボタンを押した時のハンド上のカードの消去
        /// </summary>
        /// <param name="actCard"></param>
        public override void RegisterPlayCard(BattleCardBase actCard)
        {
            // Hides the played card from the hand view and marks the player as selecting. This
            // blocks ShowDetailPanel until DisableSettingFlag or UpdateHandsSelectState clears the
            // flag.
            HandView.HideCardFromView(actCard.BattleCardView);
            IsSelecting = true;
        }
        public override void DisableSettingFlag()
        {
            IsSelecting = false;
        }
        /// <summary>
        /// The flag is ignored; the player's side log control is returned in every case.
        /// </summary>
        public override SideLogControl GetSideLogControl(bool isSkillTargetSelect)
        {
            return BattleMgr.PSideLogControl;
        }
        public override VfxBase StartShowChoice(BattleCardBase actCard, SkillBase choiceSkill, List<BattleCardBase> choiceCards, bool isEvol, BattleCardBase accelerateCard, bool isChoiceBrave)
        {
            // Subscribers to OnSelect are told before the base class builds the choice display.
            OnSelect.Call();

            return base.StartShowChoice(actCard, choiceSkill, choiceCards, isEvol, accelerateCard, isChoiceBrave);
        }

        public override VfxBase StartShowSelect(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol)
        {
            OnSelect.Call();

            return base.StartShowSelect(actCard, skill, selectableCards, isEvol);
        }
        public override VfxBase UpdateHandsSelectState(bool isSelecting)
        {
            // The work is deferred into an InstantVfx, so the selection flag and hand movability
            // change only when the effect queue reaches it.
            return InstantVfx.Create(
                () =>
                {
                    IsSelecting = isSelecting;
                    foreach (var card in _battlePlayer.HandCardList)
                    {
                        // Clears any forced-off arrow state on every hand card and then recomputes
                        // whether each card can be moved.
                        card.BattleCardView.areArrowsForcedOff = false;
                        card.BattleCardView.UpdateMovability();
                    }

                    // New replay battles skip this step, so their choice-brave state is left as it
                    // is.
                    if (!GameMgr.GetIns().IsNewReplayBattle)
                    {
                        // 「おおっとガード」を含む、リターン処理をするスキルがプレイヤーの戦律から発動されるとき、
                        // 一時的に使用不可能にしていた戦律を使えるようにする。
                        _battlePlayer.CantPlayChoiceBrave = false;

                        UpdateChoiceBraveButtonPulsateEffectAndSprite();
                    }
                }
            );
        }


        /// <summary>
        /// 選択カード集合を返します
        /// あえて消すようなことはしません…
        /// </summary>
        /// <param name="button"></param>
        /// <param name="card"></param>
        /// <param name="check"></param>
        public void GetCardSelectedWithButton(Camera camera, ref UIButton button, ref BattleCardBase card, ref GameObject check)
        {
            // Finds which choice button is under the touch. _choiceButtons, SelectCardList and
            // _choiceCheck are read by the same index, so they must stay in the same order.
            GameObject selectedObject = TouchControl.FindTouchPositionObject(_choiceButtons, camera);
            // On a miss, card and check are set to null while button keeps whatever value the
            // caller passed in.
            if (selectedObject == null)
            {
                card = null;
                check = null;
                return;
            }

            int index = _choiceButtons.FindIndex(g => g == selectedObject);
            button = selectedObject.GetComponent<UIButton>();
            card = SelectCardList[index];
            check = _choiceCheck[index];
        }

        /// <summary>
        /// Closes every open popup whose item is not in deselectionItem; popups whose item is
        /// listed stay open.
        /// </summary>
        public void ClearDifferentiatePopUp(List<BattleDialogItem> deselectionItem)
        {
            if (PopUpPanelList.Count > 0)
            {
                // Walks backwards because closing a popup registered through AddPopUpPanel removes
                // it from this list in its OnClose handler, which would shift entries not yet
                // visited.
                for (int popIndex = PopUpPanelList.Count - 1; popIndex >= 0; --popIndex)
                {
                    bool deselectionFlag = false;
                    foreach (BattleDialogItem dialogItem in deselectionItem)
                    {
                        if (PopUpPanelList[popIndex].Item == dialogItem)
                        {
                            deselectionFlag = true;
                            break;
                        }
                    }

                    if (!deselectionFlag)
                    {
                        PopUpPanelList[popIndex].Close();
                    }
                }
            }
        }

        /// <summary>
        /// The select sound plays only when the target changes. The lock-on effect and OnLockOn
        /// fire again on every call with a non-null target.
        /// </summary>
        public void LockOnAttackTarget(BattleCardBase Attacker, BattleCardBase Target)
        {
            BattleCardBase NextTarget = Target;
            if (NextTarget != m_CurrentTarget)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ARROW_SELECT, false);
                m_CurrentTarget = NextTarget;
            }

            // A null Target clears the current target here without turning the effect off;
            // ReleaseLockOnTarget does that.
            if (m_CurrentTarget != null)
            {
                LockOnEffectOn(Target);
                OnLockOn.Call();
            }
        }
        public override void ReleaseLockOnTarget()
        {
            // Listeners are told before the target and effect are cleared, so they can still read
            // the old target during the callback.
            OnReleaseLockOn.Call();
            m_CurrentTarget = null;
            LockOnEffectOff();
        }

        /// <summary>
        /// カードの裏表制御
        /// </summary>
        public void ReverseDetailCard()
        {
            // Flips whichever detail object is showing, trying normal first, then skill; the field
            // detail is used when neither of the first two is active.
            GameObject detailObject = null;
            if (BattleMgr.DetailMgr.DetailNormal.activeSelf)
                detailObject = BattleMgr.DetailMgr.DetailNormal;
            else if (BattleMgr.DetailMgr.DetailSkill.activeSelf)
                detailObject = BattleMgr.DetailMgr.DetailSkill;
            else
                detailObject = BattleMgr.DetailMgr.DetailField;

            // Stays true until DetailReverseOver is called, which is expected to happen when the
            // flip ends.
            isDetailRotating = true;

            VfxBase vfx = new ReverseCardVfx(detailObject);
            BattleMgr.VfxMgr.RegisterImmediateVfx(vfx);
        }

        /// <summary>
        /// カードの裏表制御終了
        /// </summary>
        public void DetailReverseOver()
        {
            isDetailRotating = false;
        }

        /// <summary>
        /// DetailMgr.DetailPanelControl → SubDetailPanelControl
        /// </summary>
        /// <param name="battleMgrBase">Battle mgr base.</param>
        /// <param name="operateMgr">Operate mgr.</param>
        /// <param name="card">Card.</param>
        /// <param name="showRequest">Show request.</param>
        /// <param name="textureOption">Texture option.</param>
        /// <param name="buff">Buff.</param>
        public void ShowDetailPanel(BattleManagerBase battleMgrBase, OperateMgr operateMgr, BattleCardBase card, DetailPanelControl.ShowRequest showRequest,
            Wizard.Battle.UI.BattleLogItem.CardTextureOption textureOption = Wizard.Battle.UI.BattleLogItem.CardTextureOption.Null, BuffInfo buff = null, string divergenceId = "", int logTextureId = 0)
        {
            // When left/right placement is off, the main panel is forced to the left side (right =
            // false) before anything is shown.
            if (!InputMgr.ShowDetailLeftAndRight)
            {
                BattleMgr.DetailMgr.DetailPanelControl.SetScreenPosition(false);
            }
            // These requests use the sub-detail flow and skip the touch and location checks below.
            // They are battle log, destroy or deck lists, buff detail and fusion card lists.
            var isSubDetailPanel = DetailPanelControl.ShowRequest.BATTLELOG == showRequest ||
                DetailPanelControl.IsDestroyOrDeckCardList(showRequest) ||
                DetailPanelControl.ShowRequest.BUFF_DETAIL == showRequest ||
                DetailPanelControl.ShowRequest.FUSION_INFO_CARD_LIST == showRequest;
            // Watch battles always show details. Otherwise nothing shows while selecting, and
            // ordinary requests also need the hand to be touchable and isDetailAble to pass.
            if (GameMgr.GetIns().IsWatchBattle || (!IsSelecting && (isSubDetailPanel || (IsTouchable() && isDetailAble(card, showRequest)))))
            {
                ShowDetailCommon(battleMgrBase, operateMgr, new List<BattleCardBase> { card }, showRequest, textureOption, buff, divergenceId, logTextureId);
            }
        }

        /// <summary>
        /// DetailPanel表示の共通部分
        /// </summary>
        /// <param name="battleMgrBase"></param>
        /// <param name="operateMgr"></param>
        /// <param name="cards"></param>
        /// <param name="showRequest"></param>
        /// <param name="buff"></param>
        private void ShowDetailCommon(BattleManagerBase battleMgrBase, OperateMgr operateMgr, List<BattleCardBase> cards, DetailPanelControl.ShowRequest showRequest,
            Wizard.Battle.UI.BattleLogItem.CardTextureOption textureOption = Wizard.Battle.UI.BattleLogItem.CardTextureOption.Null, BuffInfo buff = null, string divergenceId = "", int logTextureId = 0)
        {
            // An empty list returns before OnOpenDetailPanel fires, so listeners see only real
            // openings.
            if (cards.Count == 0)
                return;

            OnOpenDetailPanel.Call();
            // Only buff detail and battle log requests use the sub panel here; destroy, deck and
            // fusion lists still go to the main panel.
            var isSubDetailPanel = DetailPanelControl.ShowRequest.BUFF_DETAIL == showRequest || DetailPanelControl.ShowRequest.BATTLELOG == showRequest;

            if (isSubDetailPanel)
            {
                this.SubDetailOpenCard = cards[0];
            }
            else
            {
                this.DetailOpenCard = cards[0];
            }

            //-- キーワードの存在の確認。
            List<bool> keywordExist = cards.Select(x => false).ToList();
            for (var i = 0; i < cards.Count; i++)
            {
                // Special skill cards are scanned through their skill description text; other
                // cards through their base parameter. The first keyword found in BattleKeyWordDic
                // sets that card's flag. For example, three cards where only the second has a
                // known keyword give [false, true, false].
                foreach (var keyValuePair in (cards[i].IsSpecialSkill) ? BattleKeywordInfoListMgr.GetKeywords((cards[i] as SpecialSkillBattleCard).Skill.SkillDescText) : BattleKeywordInfoListMgr.GetKeywords(cards[i].BaseParameter))
                {
                    if (Data.Master.BattleKeyWordDic.ContainsKey(keyValuePair))
                    {
                        keywordExist[i] = true;
                        break;
                    }
                }
            }

            var control = isSubDetailPanel ? BattleMgr.DetailMgr.SubDetailPanelControl : BattleMgr.DetailMgr.DetailPanelControl;
            control.SetKeyBtnActive(keywordExist);

            // Hide callbacks stop the selection effects and the battle-log target effect when the
            // panel is hidden.
            control.OnHideOneTime += DetailPanelSelectEffectOff;
            control.OnHideOneTime += StopBattleLogSelectDetailPanelEffect;


            if (isSubDetailPanel)
            {
                // The open card's attack-finished display is also hidden when the panel hides; the
                // card is chosen to match the panel in use.
                control.OnHideOneTime += this.SubDetailOpenCard.BattleCardView.HideAttackFinished;
            }
            else
            {
                control.OnHideOneTime += this.DetailOpenCard.BattleCardView.HideAttackFinished;
            }

            // Buff, texture option, divergence and log texture values pass through unchanged,
            // except that the main panel path drops the texture option.
            OpenCardDetailList(battleMgrBase, operateMgr, cards, showRequest, buff, textureOption, divergenceId, logTextureId, isSubDetailPanel);
        }

        /// <summary>
        /// DetailPanel表示の共通部分(複数カード表示用)
        /// </summary>
        /// <param name="battleMgrBase"></param>
        /// <param name="operateMgr"></param>
        /// <param name="cards"></param>
        /// <param name="showRequest"></param>
        public void ShowDetailPanelList(BattleManagerBase battleMgrBase, OperateMgr operateMgr, List<BattleCardBase> cards, DetailPanelControl.ShowRequest showRequest)
        {
            // Unlike ShowDetailPanel, no selection, touch or location checks are made; the caller
            // is responsible for deciding that the list may be shown.
            if (cards.Count == 0)
                return;

            if (!InputMgr.ShowDetailLeftAndRight)
            {
                BattleMgr.DetailMgr.DetailPanelControl.SetScreenPosition(false);
            }
            ShowDetailCommon(battleMgrBase, operateMgr, cards, showRequest);
        }

        public void CallOnOpenEvolveDialoguePanel()
        {
            OnOpenEvolveDialoguePanel.Call();
        }

        /// <summary>
        /// Same keyword test as ShowDetailCommon, for a single card parameter: true as soon as one
        /// extracted keyword is in BattleKeyWordDic.
        /// </summary>
        public static bool HasKeyword(CardParameter cardParameter)
        {
            //-- キーワードの存在の確認。
            var keyList = BattleKeywordInfoListMgr.GetKeywords(cardParameter);
            var keyExist = false; ;
            foreach (var key in keyList)
            {
                if (Data.Master.BattleKeyWordDic.ContainsKey(key))
                {
                    keyExist = true;
                    break;
                }
            }
            return keyExist;
        }

        /// <summary>
        /// Detail → SubDetail の順に隠す
        /// </summary>
        public void HideDetailPanel()
        {
            // Hides the main panel first and then the sub panel; each is hidden only if a card was
            // recorded for it.
            if (DetailOpenCard != null)
            {
                BattleMgr.DetailMgr.HideDetailPanel(DetailOpenCard);
                DetailOpenCard = null;
            }
            HideSubDetailPanel();
        }

        public void HideSubDetailPanel()
        {
            if (SubDetailOpenCard != null)
            {
                BattleMgr.DetailMgr.HideSubDetailPanel(SubDetailOpenCard);
                SubDetailOpenCard = null;
            }
        }

        public BattleCardBase GetDetailCard()
        {
            return DetailOpenCard;
        }

        /// <summary>
        /// カード詳細表示(引数のcardsに複数&詳細カードがめくれるタイプの物をセット)
        /// </summary>
        private void OpenCardDetailList(BattleManagerBase battleMgrBase, OperateMgr operateMgr, List<BattleCardBase> cards, DetailPanelControl.ShowRequest showRequest, BuffInfo buff,
            Wizard.Battle.UI.BattleLogItem.CardTextureOption textureOption = Wizard.Battle.UI.BattleLogItem.CardTextureOption.Null, string divergenceId = "", int logTextureId = 0, bool useSubDetailPanelControl = false)
        {
            if (cards.Count == 0)
                return;

            // Set to the first card on both paths, including when the sub panel is used.
            this.DetailOpenCard = cards[0];

            if (useSubDetailPanelControl)
            {
                BattleMgr.DetailMgr.SubDetailPanelControl.ShowList(battleMgrBase, operateMgr, cards, showRequest, buff, textureOption, divergenceId, logTextureId);
            }
            else
            {
                // The main panel always gets CardTextureOption.Null, whatever option the caller
                // passed.
                BattleMgr.DetailMgr.DetailPanelControl.ShowList (battleMgrBase, operateMgr, cards, showRequest, buff, textureOption: Wizard.Battle.UI.BattleLogItem.CardTextureOption.Null,
                divergenceId: divergenceId, logTextureId: logTextureId);
            }

            // Selection highlights are drawn only for requests that point at cards on the board.
            // Evolution select, battle log, destroy or deck lists, buff detail and fusion lists
            // get none.
            if (!(showRequest == DetailPanelControl.ShowRequest.EVOLUTION_SELECT ||
                showRequest == DetailPanelControl.ShowRequest.BATTLELOG ||
                DetailPanelControl.IsDestroyOrDeckCardList (showRequest) ||
                showRequest == DetailPanelControl.ShowRequest.BUFF_DETAIL ||
                showRequest == DetailPanelControl.ShowRequest.FUSION_INFO_CARD_LIST)
            )
            {
                // Stops existing highlights first so that only the cards of this request stay
                // marked.
                DetailPanelSelectEffectOff ();

                for (int i = 0; i < cards.Count; ++i)
                {
                    Effect effect = DetailPanelSelectEffectOn (cards [i], showRequest);
                    // Choice highlights take the layer of their card; choice-brave highlights take
                    // the layer of the owner's brave button, so each draws in the same camera as
                    // its anchor.
                    if (showRequest == DetailPanelControl.ShowRequest.CHOICE)
                        effect.gameObject.SetLayer (cards [i].BattleCardView.GameObject.layer);
                    else if (showRequest == DetailPanelControl.ShowRequest.CHOICE_BRAVE)
                        effect.gameObject.SetLayer (cards [i].SelfBattlePlayer.BattleView.ChoiceBraveButtonTransform.gameObject.layer);
                }
            }
        }

        /// <summary>
        /// DetailPanelの左右表示変更
        /// </summary>
        /// <param name="right">If set to <c>true</c> right.</param>
        public void SetDetailScreenPosition(bool right)
        {
            BattleMgr.DetailMgr.DetailPanelControl.SetScreenPosition(right);
        }

        /// <summary>
        /// 矢印移動
        /// </summary>
        /// <param name="battleMgr"></param>
        /// <param name="attackCard"></param>
        /// <param name="arrowHead"></param>
        public void DragArrowStart(BattleManagerBase battleMgr, BattleCardBase attackCard, GameObject arrowHead)
        {
            var battleCardView = attackCard.BattleCardView;
            // Sets the arrow's start point on the attacker and plays the attack voice. The two
            // effects run in parallel.
            VfxBase arrowStartVfx = new StartArrowMoveVfx(battleMgr,      // 矢印始点の位置設定
                                            attackCard.BattleCardView.CardWrapObject, arrowHead, true);
            // The voice waits for its resource to load before playing, and the evolved or
            // unevolved attack line is chosen from attackCard.IsEvolution.
            VfxBase attackVoiceVfx = SequentialVfxPlayer.Create
            (
                new WaitLoadVoiceResourceVfx(battleCardView, battleCardView.VoiceInfo.VoiceId),
                new PlayCRISoundVfx(battleCardView, battleCardView.VoiceInfo.GetAttackVoice(attackCard.IsEvolution).Voice)
            );
            BattleMgr.VfxMgr.RegisterImmediateVfx(ParallelVfxPlayer.Create(arrowStartVfx,attackVoiceVfx));
        }

        /// <summary>
        /// Arrow from any start object, such as a skill source; isTargettingEnemy defaults to true
        /// like the card overload.
        /// </summary>
        public void DragArrowStart(BattleManagerBase battleMgr, GameObject startObject, GameObject arrowHead, bool isTargettingEnemy = true)
        {
            VfxBase arrowStartVfx = new StartArrowMoveVfx(battleMgr,      // 矢印始点の位置設定
                                            startObject, arrowHead, isTargettingEnemy);
            BattleMgr.VfxMgr.RegisterImmediateVfx(arrowStartVfx);
        }

        public void DragArrow(BattleManagerBase battleMgr, GameObject arrowHead, Vector3 pos)
        {
            // Each drag step queues a separate immediate Vfx that moves the arrow head to pos.
            VfxBase vfx = new AttackArrowMoveVfx(battleMgr, arrowHead, pos);
            BattleMgr.VfxMgr.RegisterImmediateVfx(vfx);
        }

        /// <summary>
        /// カードの移動開始
        /// </summary>
        public void MoveCardStart(BattleCardBase moveCard, bool isEffectAndSoundOn)
        {
            // タッチ可能状態かどうかを確認
            if (!IsTouchable())
            {
                return;
            }

            // Startカード＋通常パーティクル
            ParallelVfxPlayer moveCardVfx = ParallelVfxPlayer.Create();

            moveCardVfx.Register(new StartCardMoveVfx(moveCard, (BattlePlayer)_battlePlayer, isEffectAndSoundOn));
            BattleMgr.VfxMgr.RegisterImmediateVfx(moveCardVfx);

            OnStartMoveCard.Call();
        }

        /// <summary>
        /// カードの移動開始
        /// </summary>
        public void MoveCard(BattleCardBase hitCard, Vector3 pos)
        {
            // Moveカード
            BattleMgr.VfxMgr.RegisterImmediateVfx(hitCard.Moving(pos));
        }

        /// <summary>
        /// Returns the card to the given position and rotation. IsPress also restores hand
        /// playability from data and raises OnCancelMoveCard.
        /// </summary>
        public void MoveCardCancel(BattleCardBase hitCard, Vector3 position, Quaternion rotation, bool IsPress)
        {
            // CancelカードMove終了+パーティクル
            ParallelVfxPlayer moveCardCancelVfx = ParallelVfxPlayer.Create();
            moveCardCancelVfx.Register(new StopCardMoveVfx(hitCard, position, rotation));
            if (IsPress)
            {
                // ハンドのタッチ可否にプレイ可能データを参照する様に戻す
                moveCardCancelVfx.Register(InstantVfx.Create(() => _battlePlayer.UpdateHandCardsPlayability(false)));

                OnCancelMoveCard.Call();
            }
            BattleMgr.VfxMgr.RegisterImmediateVfx(moveCardCancelVfx);
        }

        /// <summary>
        /// Sends a dragged hand card back to its slot. A card that is no longer in the hand is
        /// ignored.
        /// </summary>
        public void CancelCardDrag(BattleCardBase cardBeingDragged)
        {
            var player = BattleMgr.BattlePlayer;
            var index = player.HandCardList.IndexOf(cardBeingDragged);
            if (index == -1)
            {
                return;
            }

            // Copied before sorting so that the player's own list keeps its order.
            var burialRiteHandIndexList =
                new List<int>(player.BurialRiteOrDiscardCardHandIndexList);

            burialRiteHandIndexList.Sort();

            // Sorted ascending, each listed index at or below the running index moves the slot one
            // further, so shifts can chain. For example, index 2 with list [0, 3]: 2 >= 0 gives 3,
            // then 3 >= 3 gives 4, so slot 4's position and rotation are used.
            for (int n = 0; n < burialRiteHandIndexList.Count; n++)
            {
                if (index >= burialRiteHandIndexList[n])
                {
                    index++;
                }
            }

            var cardPosition = player.HandControl.GetHandCardPos(index);
            var cardRotation =
                Quaternion.Euler (player.HandControl.GetHandCardRot (index));
            MoveCardCancel(cardBeingDragged, cardPosition, cardRotation, true);
        }

        public void CardMoveEffectSwitch(bool on)
        {
            // The effect starts only when asked and the hand is touchable; any other call stops
            // CMN_CARD_MOVE_1 and drops the stored instance.
            if (on && IsTouchable())
            {
                CardMoveEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_MOVE_1).GetGameObjIns();

            }
            else
            {
                CardMoveEffect = null;
                GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_CARD_MOVE_1);
            }
        }
        public void HideModeEffect(bool On)
        {
            // Does nothing when no move effect is running; On = true shows it and false hides it.
            if (CardMoveEffect != null)
            {
                CardMoveEffect.SetActive(On);
            }
        }

        /// <summary>
        /// カード移動中か
        /// </summary>
        /// <returns></returns>
        public bool IsMoving()
        {
            // True if any hand card's view reports it is on the move; false for an empty hand.
            foreach (var card in _battlePlayer.HandCardList)
            {
                if (card.BattleCardView.GetIsOnMove())
                {
                    return true;
                }
            }

            return false;
        }
        public void OffNotHideAndNotCreate()
        {
            // Skipped when no panel manager is set.
            if (PanelMgr != null)
            {
                PanelMgr.OffNotHideAndNotCreate();
            }
        }
        public void LockOnEffectOn(BattleCardBase SelectCard)
        {
            // A showing alert is dismissed before the target effect starts on the card's wrap
            // object.
            if (IsShowingAlert())
                PanelMgr.AlertActionFalse();
            GameMgr.GetIns().GetEffectMgr().Start (EffectMgr.EffectType.CMN_CARD_TARGET_1, SelectCard.BattleCardView.CardWrapObject.transform.position, SelectCard.BattleCardView.CardWrapObject);
        }
        /// <summary>
        /// 詳細エフェクト
        /// </summary>
        public Effect DetailPanelSelectEffectOn(BattleCardBase selectedCard, DetailPanelControl.ShowRequest request)
        {
            // Choice-brave requests anchor on the owner's brave button with effect TARGET_4; all
            // others anchor on the card wrap with TARGET_3. DetailPanelSelectEffectOff stops both
            // types.
            GameObject parent = request == DetailPanelControl.ShowRequest.CHOICE_BRAVE ?
                selectedCard.SelfBattlePlayer.BattleView.ChoiceBraveButtonTransform.gameObject
                : selectedCard.BattleCardView.CardWrapObject;
            EffectMgr.EffectType effectType = request == DetailPanelControl.ShowRequest.CHOICE_BRAVE ?
                EffectMgr.EffectType.CMN_CARD_TARGET_4
                : EffectMgr.EffectType.CMN_CARD_TARGET_3;
            var effect = GameMgr.GetIns().GetEffectMgr().Start(effectType, parent.transform.position, parent);

            // In watch battles the effect takes the card's layer. Otherwise the first effect's own
            // layer is saved and applied to every later effect, so all highlights share one layer.
            if (GameMgr.GetIns().IsWatchBattle)
            {
                effect.gameObject.SetLayer(selectedCard.BattleCardView.GameObject.layer);
            }
            else if (_detailEffectSavedLayer != null)
            {
                effect.gameObject.SetLayer(_detailEffectSavedLayer.Value);
            }
            else
            {
                _detailEffectSavedLayer = effect.gameObject.layer;
            }

            return effect;
        }

        /// <summary>
        /// 詳細エフェクト消去
        /// </summary>
        public void StopBattleLogSelectDetailPanelEffect()
        {
            GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_UI_TARGET_3);
        }

        /// <summary>
        /// 詳細エフェクト消去
        /// </summary>
        public void DetailPanelSelectEffectOff()
        {
            GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_CARD_TARGET_3);
            GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_CARD_TARGET_4);
        }
        /// <summary>
        /// Cards in play always pass. Hand cards pass if they belong to the player or the match is
        /// being watched. Admin watchers may also open mulligan requests. The card's own
        /// show-detail conditions must hold in every case.
        /// </summary>
        public bool isDetailAble(BattleCardBase card, DetailPanelControl.ShowRequest showRequest)
        {
            bool result = false;
            if (card.IsInplay)
            {
                result = true;
            }
            else
            {
                if (card.IsInHand)
                {
                    if (card.IsPlayer || GameMgr.GetIns().IsWatchBattle)
                    {
                        result = true;
                    }
                }

                // This check runs for any card not in play, so with admin watch and a mulligan
                // request it passes even when the hand check above failed.
                if (GameMgr.GetIns().IsAdminWatch && showRequest == DetailPanelControl.ShowRequest.MULLIGAN)
                {
                    result = true;
                }
            }

            return result && card.AreCanShowDetailConditionsFulfilled;
        }

        public bool IsDetailOn()
        {
            // False when no detail panel control exists yet.
            if (BattleMgr.DetailMgr.DetailPanelControl == null)
            {
                return false;
            }

            return (BattleMgr.DetailMgr.DetailPanelControl.IsShow);
        }

        public bool IsFieldDetailOn()
        {
            bool result = false;

            // True only when a main detail card is recorded and that card is currently in play.
            if (this.DetailOpenCard != null)
            {
                if (this.DetailOpenCard.IsInplay)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// ターンエンドダイアログを表示
        /// </summary>
        public void ShowTurnEndDialog(GameObject return_obj = null)
        {
            // Body text is chosen by later overrides winning: hero-skill text beats
            // attackable-card text, which beats the default. For example, with attackers left and
            // an unused choice brave in Avatar, Battle_0133 is shown.
            SystemText systemText = Data.SystemText;

            string bodyText = systemText.Get("Battle_0110");

            if (BattleMgr.BattlePlayer.CheckAttackableCards())
            {
                bodyText = systemText.Get("Battle_0132");
            }

            if (this.IsShowTurnEndDialogOfNotUsingHeroSkill)
            {
                bodyText = systemText.Get("Battle_0133");
            }

            SoundMgr.PlaySe(Se.TYPE.SYS_TURN_END_CONFIRM, false);
            DialogBase dialogTurnEnd = UIManager.GetInstance().CreateDialogClose (
                false,
                false
            );

            dialogTurnEnd.SetTitleLabel(systemText.Get("Dia_Battle_001_Title"));
            dialogTurnEnd.SetText(bodyText);
            dialogTurnEnd.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialogTurnEnd.SetButtonText(systemText.Get("Dia_Battle_001_Button"));
            dialogTurnEnd.SetReturnMsg(return_obj, "TurnEndConfirm");
            // A running CanNotTouchCardVfx makes IsTouchable false while the dialog is open; the
            // dialog's OnClose ends it.
            var canNotTouchVfx = new CanNotTouchCardVfx(true);
            BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(canNotTouchVfx);
            dialogTurnEnd.OnClose += () => canNotTouchVfx.End(false);
            dialogTurnEnd.ClickSe_Btn1 = Se.TYPE.NONE;

            // Registered so the dialog is tracked in PopUpPanelList until it closes.
            AddPopUpPanel(dialogTurnEnd, BattleDialogItem.TurnEnd); // ダイアログを選択不可にするための対象に追加
        }

        /// <summary>
        /// プレイヤーターンエンド
        /// </summary>
        public void ShowPlayerTurnEnd(bool isAuto = false)
        {
            //パーティクル再生も含めVfx化してハンドにタッチできない状態にしていた問題を解決
            //-- ターンボタン押下時のエフェクト再生
            ParallelVfxPlayer player = ParallelVfxPlayer.Create();
            // Automatic turn ends use the TURN_4 effect, and manual presses use TURN_1; both are
            // placed at the button.
            if (!isAuto)
            {
                player.Register(InstantVfx.Create(() => GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_UI_TURN_1,TurnEndButtonUI.GetBtnPosition() , null)));
            }
            else
            {
                player.Register(InstantVfx.Create(() => GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_UI_TURN_4,TurnEndButtonUI.GetBtnPosition() , null)));
            }
            // The sound, hiding the button and the brave-button refresh run inside the queue,
            // after the effect start has been registered alongside them.
            player.Register(InstantVfx.Create(() =>
            {
                SoundMgr.PlaySe(Se.TYPE.SYS_TURN_END, false);
                TurnEndButtonUI.HideBtn();

                UpdateChoiceBraveButtonPulsateEffectAndSprite();
            }));
            BattleMgr.VfxMgr.RegisterImmediateVfx(player);
        }

        public virtual void ShowTurnEndPulseEffect()
        {
            TurnEndButtonUI.EnableEndTurnPulsateEffect();
        }

        /// <summary>
        /// Runs at once and returns NullVfx, so callers that expect a Vfx get nothing left to play.
        /// </summary>
        public virtual VfxBase HideTurnEndPulseEffect()
        {
            TurnEndButtonUI.DisableEndTurnPulsateEffect();
            return NullVfx.GetInstance();
        }

        public virtual void ShowTurnEndButton(bool showEffect = true)
        {
            // The pulse is shown only if requested and every immediate-turn-end check passes.
            TurnEndButtonUI.ShowBtn(showEffect && CanPlayerEndTurnImmediately);
        }

        public void ForceShowTurnEndButton()
        {
            // Reactivates the button object first, then shows it with the pulse decided by
            // CanPlayerEndTurnImmediately.
            TurnEndBtn.gameObject.SetActive(true);
            TurnEndButtonUI.ShowBtn(CanPlayerEndTurnImmediately);
        }

        public void UpdateTurnEndPulseEffect()
        {
            // The pulse runs only on the player's own turn when the turn can end immediately; in
            // all other cases it is hidden.
            if (CanPlayerEndTurnImmediately && _battlePlayer.IsSelfTurn)
            {
                ShowTurnEndPulseEffect();
            }
            else
            {
                HideTurnEndPulseEffect();
            }
        }

        public void ShowKeyPanel(int page)
        {
            BattleMgr.DetailMgr.DetailPanelControl.ShowKeySubPanel(page);
        }

        public void HideKeyPanel()
        {
            BattleMgr.DetailMgr.DetailPanelControl.HideKeySubPanel();
        }

        /// <summary>
        /// Builds the keyword dialog for the card whose detail is open, and returns null when no
        /// detail card is recorded.
        /// </summary>
        public DialogBase CreateKeyPanel(BattleCardBase card, UILabel label, CardMaster.CardMasterId cardMasterId, CardParameter baseParameter)
        {
            if (DetailOpenCard != null)
            {
                var isIsNewReplayBattle = GameMgr.GetIns().IsNewReplayBattle;
                // Choice-evolution cards take the evolve description from the given base
                // parameter; other cards use their own, rendered with the new-replay flag.
                var skillDescription = baseParameter.IsChoiceEvolutionCard || card.IsChoiceEvolutionCard
                        ? baseParameter.EvoSkillDescription
                        : card.EvoSkillDescription(isShow: isIsNewReplayBattle);
                // Skill and evolve descriptions are joined so that keywords from both end up in
                // one list.
                var result = CreateKeyPanel(card.SkillDescription(isShow: isIsNewReplayBattle) + skillDescription, label, cardMasterId);
                AddPopUpPanel(result, BattleDialogItem.Skill);
                return result;
            }

            return null;
        }

        public static DialogBase CreateKeyPanel(UILabel label, IList<string> keywordList, CardMaster.CardMasterId cardMasterId)
        {
            // Fills the dialog from an explicit keyword list instead of parsing description text.
            return CreateKeywordsPanel_Inner("Common_0119", (BattleKeywordInfoListMgr info) =>
             {
                 info.SetKeywordInfos(keywordList, cardMasterId);
             }, label);
        }

        public static DialogBase CreateKeyPanel(string skillDescription, UILabel label, CardMaster.CardMasterId cardMasterId)
        {
            // Keywords are parsed from the description before the dialog is built, and then handed
            // to the setup callback.
            var skills = BattleKeywordInfoListMgr.GetKeywords(skillDescription);
            return CreateKeywordsPanel_Inner("Common_0119", (BattleKeywordInfoListMgr info) =>
             {
                 info.SetKeywordInfos(skills, cardMasterId);
             }, label);
        }

        public static DialogBase CreateClassEffectPanel(List<string> keyWordList, CardMaster.CardMasterId cardMasterId)
        {
            // Returns null for an empty list, so no dialog is created.
            if (keyWordList.Count != 0)
            {
                var keywords = keyWordList;
                var classEffectDialog = CreateKeywordsPanel_Inner ("Common_0119", (BattleKeywordInfoListMgr info) => 
                {
                    info.SetKeywordInfos (keywords, cardMasterId);
                });
                // Fixed depth 31, with the scroll view panel one step above the dialog's own panel
                // so the list draws over it.
                classEffectDialog.SetPanelDepth (CLASS_EFFECT_DIALOG_DEPTH);
                classEffectDialog.InsideObject.GetComponent<BattleKeywordInfoListMgr>().ScrollView.GetComponent<UIPanel>().depth = classEffectDialog.GetComponent<UIPanel>().depth + 1;
                return classEffectDialog;
            }
            return null;
        }
        public const int CLASS_EFFECT_DIALOG_DEPTH = 31;

        /// <summary>
        /// Shared builder: loads the keyword list prefab into a new close dialog and lets the
        /// caller fill it before it is attached. When a label is given, it also focuses the keyword
        /// touched in that label.
        /// </summary>
        private static DialogBase CreateKeywordsPanel_Inner(string titleTextID, System.Action<BattleKeywordInfoListMgr> funcSetup, UILabel label = null)
        {
            var dialog = UIManager.GetInstance().CreateDialogClose (false, false);

            // スキルリスト生成
            GameMgr.GetIns().GetPrefabMgr().Load("Prefab/UI/SkillInfo/SkillInfoList");
            var go = NGUITools.AddChild(dialog.gameObject, GameMgr.GetIns().GetPrefabMgr().Get("Prefab/UI/SkillInfo/SkillInfoList"));
            var jumpInfo = go.GetComponent<BattleKeywordInfoListMgr>();


            // The caller fills the keyword entries before SetObj and SetScrollView run on the
            // filled list.
            funcSetup.Invoke(jumpInfo);

            dialog.SetObj(go);
            // The scroll view panel sits one depth above the dialog panel so the list is drawn on
            // top of the dialog.
            go.GetComponent<BattleKeywordInfoListMgr>().ScrollView.GetComponent<UIPanel>().depth =
                dialog.GetComponent<UIPanel>().depth + 1;
            jumpInfo.SetScrollView(dialog);

            if (label != null)
            {
                string keywordText;
                int startIndex, endIndex;
                // The span outputs are not used here; the call is made so that the list scrolls to
                // the touched keyword.
                SetKeyWordView(label, jumpInfo, out keywordText, out startIndex, out endIndex);
            }

            dialog.SetSize(DialogBase.Size.S);
            dialog.SetTitleLabel(Data.SystemText.Get(titleTextID));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);

            return dialog;
        }

        /// <summary>
        /// Finds which keyword span of the label the last UI hit fell on, returns that span's
        /// indices and cleaned text, and, given a keyword list, scrolls the list to the matching
        /// entry.
        /// </summary>
        private static void SetKeyWordView(UILabel label, BattleKeywordInfoListMgr keywordInfo, out string keywordText, out int startIndex, out int endIndex)
        {
            endIndex = startIndex = 0;
            string labelText = label.text;

            var index = new List<int[]>();


            index = GetKeyWordIndexList(labelText);
            // A label with no keyword spans returns empty text and zero indices.
            if (index.Count == 0) {
                keywordText = string.Empty;
                endIndex = startIndex = 0;
                return;
            }
            // The hit point is turned into a character index, limited to the keyword ranges.
            int hitNum = label.GetCharacterIndexAtPositionRangeSpecification(UICamera.lastHit.point, index);
            int tempStartIndex = 0;
            int tempEndIndex = 0;
            // If ranges overlap, the last range that contains the hit wins.
            for(int i = 0; i < index.Count; i++)
            {
                
                if(hitNum >= index[i][0] && hitNum <= index[i][1])
                {
                    tempStartIndex = index[i][0];
                    tempEndIndex = index[i][1];
                }
            }
            startIndex = tempStartIndex;
            endIndex = tempEndIndex;
            string getKeywordText = labelText.Substring(tempStartIndex, (tempEndIndex - tempStartIndex) + 1);
            keywordText = getKeywordText;

            // Records which closing color tags the raw span had, so they can be put back after the
            // tags are stripped.
            bool singleColorTag = keywordText.Contains("[-][-]");
            bool doubleColorTag = keywordText.Contains("[-][-][-]");
            var accessoriesList = new string[] { "[a]", "[1]", "[2]", "[3]", "[4]", "[5]" };

            // A "[-][/b]" ending without the press color also counts as one closing color tag.
            singleColorTag |= !keywordText.Contains(KEY_WORD_PRESS_COLOR) && keywordText.Contains("[-][/b]");

            // フォーマットが残っているのを外す
            keywordText = Regex.Replace(keywordText, @"(\[[^ub\]]*\])?(\[/?[ub]\])?", "");
            // The closing color tags found earlier are appended again, so they become part of the
            // keyword text.
            if (doubleColorTag)
            {
                keywordText += "[-][-]";
            }
            else if (singleColorTag)
            {
                keywordText += "[-]";
            }

            // Only the first marker found in the raw span is appended again.
            foreach (var accessory in accessoriesList)
            {
                if (getKeywordText.Contains(accessory))
                {
                    keywordText += accessory;
                    break;
                }
            }
            ChangeKeyWordNewLineToSpace(ref getKeywordText);
            ChangeKeyWordNewLineToSpace(ref keywordText);


            // Newlines are removed from the rebuilt text, and the result is the name compared
            // against the keyword list.
            getKeywordText = Regex.Replace(keywordText, "\\n?", string.Empty);


            if (keywordInfo != null)
            {
                // 言語毎のワードの差異を補完 (日本語から見た時に、キーワードが異なっていても、同じキーワードとみなせる用にする)
                getKeywordText = Data.Master.BattleKeywordReplaceDic.GetValueOrDefault(getKeywordText, getKeywordText);
                var tuples = keywordInfo.GetKeyWordNameList();
                int keyWordNumber = 0;
                // Defaults to entry 0; if several entries match, the last one is used.
                for (int i = 0; i < tuples.Count; i++)
                {
                    if (tuples[i] == getKeywordText)
                    {
                        keyWordNumber = i;
                    }
                }
                // Runs after the list table is rebuilt, when entry positions are final.
                keywordInfo.SetResetTableFinishAction(() =>
                {
                    var jumpinfoList = keywordInfo.GetSkillInfoList();
                    float maxAnchorsY = 0;

                    // Scroll extent = last entry's y + its first object's y + scroll view height.
                    maxAnchorsY = jumpinfoList[jumpinfoList.Count - 1].transform.localPosition.y + jumpinfoList[jumpinfoList.Count - 1].objs[0].transform.localPosition.y +
                        keywordInfo.GetScrollViewSizeY();

                    // Fraction to scroll = (entry y - first entry y) / extent. For example, an
                    // entry at -300, the first at 0 and an extent of -1200 give 0.25.
                    var moveY = (jumpinfoList[keyWordNumber].transform.localPosition.y - jumpinfoList[0].transform.localPosition.y) / maxAnchorsY;
                    keywordInfo.SetKeyWordFocus(moveY);
                });

            }
        }

        /// <summary>
        /// Returns [start, end] index pairs of tagged keyword spans in the text; only spans whose
        /// cleaned text is a known keyword are kept.
        /// </summary>
        private static List<int[]> GetKeyWordIndexList(string inText)
        {
            string temp = inText;

            bool getStartIndex = false;
            var returnList = new List<int[]>();
            var uOrb = 'u';

            // Underline languages mark keywords with [u]...[/u]; the other languages use
            // [b]...[/b].
            if (!IsKeyWordUnderLine()) {
                uOrb = 'b';
            }

            for (var i = 0; i < temp.Length; i ++)
            {
                // A closing "/u]" or "/b]" resolves only the most recent opener; a closer with no
                // pending opener is ignored.
                if (temp[i] == ']' && temp[i - 1] == uOrb && temp[i - 2] == '/')
                {
                    if (getStartIndex)
                    {
                        getStartIndex = false;
                        // The span runs from the opener's '[' through the closer's ']'. For
                        // "[u][ffcd45]Word[-][/u]" this gives 0 to 21, and the cleaned text is
                        // "Word".
                        var jumpTextLength = (i - returnList[returnList.Count - 1][0]) + 1;
                        string jumpText =  temp.Substring(returnList[returnList.Count - 1][0], jumpTextLength);
            
                        ChangeKeyWordNewLineToSpace(ref jumpText);
                        
                        //存在していたら取り込み処理 (両端のタグは削除されている、ルビが描かれた改行コードも削除されている)

                        jumpText =  Regex.Replace(jumpText, @"(\[[^ub\]]*\])?(\[/?[ub]\])?\n?", "");
                        var dicWord = Data.Master.BattleKeywordReplaceDic.GetValueOrDefault(jumpText,jumpText);
                        // Only text that is non-empty after mapping and found in BattleKeyWordDic
                        // keeps its end index; any other span is dropped.
                        if (dicWord != "" && Data.Master.BattleKeyWordDic.ContainsKey(dicWord))
                        {
                            returnList[returnList.Count - 1][1] = i;
                        }
                        else
                        {
                            returnList.RemoveAt(returnList.Count - 1);
                        }
                    }
                }
                else if (temp[i] == '[' && temp[i + 1] == uOrb)
                {
                    getStartIndex = true;
                    returnList.Add(new int[] { i, 0 });
                }
            }

            return returnList;
        }

        /// <summary>
        /// Returns the cleaned text of each known keyword span, without mapping it through the
        /// replace dictionary.
        /// </summary>
        public static List<string> GetKeyWordList(string inText)
        {
            var result = new List<string>();
            var indexList = GetKeyWordIndexList(inText);
            foreach (var indexes in indexList)
            {
                int startIndex = indexes[0];
                int endIndex = indexes[1];
                string jumpText = inText.Substring(startIndex, (endIndex - startIndex) + 1);
            
                // Tags are stripped, newlines become spaces in word-break languages, and any
                // newlines left over are then removed.
                jumpText = Regex.Replace(jumpText, @"(\[[^ub\]]*\])?(\[/?[ub]\])?", "");
                ChangeKeyWordNewLineToSpace(ref jumpText);
                jumpText = Regex.Replace(jumpText, @"(\[[^ub\]]*\])?(\[/?[ub]\])?\n?", "");
                result.Add(jumpText);
            }

            return result;
        }

        /// <summary>
        /// Only word-break languages change; in other languages the newlines stay and later tag
        /// removal deletes them, so wrapped keywords join with no space.
        /// </summary>
        private static void ChangeKeyWordNewLineToSpace(ref string keyWordText)
        {
            if (Global.IsWordBreakLanguage())
            {
                keyWordText = Regex.Replace(keyWordText, @"\n", " " ); // 単語ブレイク系言語の改行を空白に (keyWordText 内での扱い)
            }
        }

        /// <summary>
        /// True for the Japanese, Korean, Traditional Chinese and Simplified Chinese text
        /// languages; any other language uses bold keyword tags.
        /// </summary>
        public static bool IsKeyWordUnderLine() {
            var textLanguage = Cute.CustomPreference.GetTextLanguage();
            if ( textLanguage == Global.LANG_TYPE.Jpn.ToString() ||
                textLanguage == Global.LANG_TYPE.Kor.ToString() ||
                textLanguage == Global.LANG_TYPE.Cht.ToString() ||
                textLanguage == Global.LANG_TYPE.Chs.ToString())
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Sets up press and drag handlers on colliderObject that recolor the touched keyword in
		/// label.
		/// </summary>
		public static void SetKeyWordColor(GameObject colliderObject, UILabel label, DetailPanelControl control = null)
        {

            // Without a battle manager, handlers are added with += and recolor directly: press
            // highlights the keyword and drag start resets every keyword's color.
            if (BattleManagerBase.GetIns() == null)
            {
                UIEventListener.Get(colliderObject).onPress += (clickObject, press) => {
                    PressKeyWordColorChange(label, press);
                };
                UIEventListener.Get(colliderObject).onDragStart += (gameObject) => {
                    SetKeyWordLabelColor(label);
                };
                return;
            }
            string originalText = null;
            // In battle, press saves the label text, highlights the keyword and resets the
            // control's update flag. Release restores the saved text, unless the control reports
            // that the description changed during the press.
            System.Action<GameObject, bool> changeText = (gameObject, isPress) => {
                if (isPress)
                {
                    originalText = label.text;
                    PressKeyWordColorChange(label, true);
                    if (control != null)
                    {
                        control.ResetUpdateCardDescriptionFlag();
                    }
                }
                else if (control == null || !control.IsUpdateCardDescription) 
                {
                    // テキストの変更を検知して書き換える
                    label.text = originalText;

                }
            };


            // Assigned with =, so any earlier onPress and onDragStart handlers on this collider
            // are replaced.
            UIEventListener.Get(colliderObject).onPress = (gameObject, isPress) =>
            {
                changeText(label.gameObject, isPress);
            };


            // Starting a drag counts as a release, so the saved text is put back.
            UIEventListener.Get(colliderObject).onDragStart = (gameObject) =>
            {
                changeText(label.gameObject, false);
            };
        }

        /// <summary>
        /// Press sets every keyword to the press color; release or drag start sets them back to
        /// KEY_WORD_COLOR. The label itself is the click target unless another object is given.
        /// </summary>
        public static void SetLabelColorEvent(UILabel label, GameObject inClickObject = null)
        {
            var clickObject = inClickObject;
            if (inClickObject == null)
            {
                clickObject = label.gameObject;
            }
            UIEventListener.Get(clickObject).onPress += (GameObject cObject, bool press) =>
            {
                string colorCode = KEY_WORD_PRESS_COLOR;
                if (!press)
                {
                    colorCode = KEY_WORD_COLOR;
                }
                SetKeyWordLabelColor(label, colorCode);
            };

            UIEventListener.Get(clickObject).onDragStart += (GameObject dragObject) =>
            {
                SetKeyWordLabelColor(label, KEY_WORD_COLOR);
            };

        }

        /// <summary>
        /// Rebuilds the label as the text before the touched span, the opening tags, the cleaned
        /// keyword, the closing tags and the text after the span.
        /// </summary>
        public static void PressKeyWordColorChange(UILabel label, bool press)
        {
            string result;
            int startIndex, endIndex;
            SetKeyWordView(label, null, out result, out startIndex, out endIndex);

            // Nothing changes when no keyword span is found.
            if (string.IsNullOrEmpty (result)) {
                return;
            }

            var changeColorText = KEY_WORD_PRESS_COLOR;
            var startText = "[-]";
            var firstHalfText = "";
            var latterHalfText = "";

            if (startIndex != 0) {
                firstHalfText = label.text.Substring (0, startIndex);
            }

            if (endIndex + 1 != label.text.Length) {
                latterHalfText = label.text.Substring (endIndex + 1);
            }

            // Underline mode always colors the span: the press color when pressed and
            // KEY_WORD_COLOR on release. Bold mode colors only while pressed, and on release wraps
            // the keyword in bare [b]...[/b].
            if (IsKeyWordUnderLine ()) {
                if (press) {
                    changeColorText = "[u]" + changeColorText;
                } else {
                    changeColorText = "[u][ffcd45]";
                }
                startText += "[/u]";
            } else {
                if (press) {
                    changeColorText = "[b]" + changeColorText;
                    startText += "[/b]";
                } else {
                    changeColorText = "[b]";
                    startText = "[/b]";
                }
            }
            label.text =  firstHalfText  + changeColorText + result + startText + latterHalfText;
        }

        /// <summary>
        /// Recolors every keyword in the label at once through two regex replacements.
        /// </summary>
        public static void SetKeyWordLabelColor (UILabel label,string colorCode = KEY_WORD_COLOR)
        {
            if (!string.IsNullOrEmpty (label.text)) {
                var doubleBracketText = string.Empty;
                var singleBracketText = string.Empty;
                var changeColor = colorCode;
                var endColor = "[-]";
                // Underline mode swaps each "[u][color]" opener for "[u]" plus colorCode and keeps
                // "[-][/u]" closers. Bold mode drops the color, whatever colorCode is, for example
                // "[b][00d2e4]X[-][/b]" becomes "[b]X[/b]".
                if (IsKeyWordUnderLine ()) {
                    doubleBracketText = @"\[u\]\[[0-9a-z]*\]";
                    singleBracketText = @"\[-\]\[/u\]";
                    changeColor = "[u]" + colorCode;
                    endColor = "[-][/u]";
                } else {
                    doubleBracketText = @"\[b\]\[[0-9a-z]*\]";
                    singleBracketText = @"\[-\]\[/b\]";
                    changeColor = "[b]";
                    endColor = "[/b]";
                }

                label.text = Regex.Replace (label.text, doubleBracketText, changeColor);
                label.text = Regex.Replace (label.text, singleBracketText, endColor);
            }

        }

        /// <summary>
        /// 投了確認ダイアログを表示
        /// </summary>
        public DialogBase ShowRetireConfirmPanel()
        {
            SystemText systemText = Data.SystemText;

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose (false, false);
            // OnRetire runs on button 1 in every mode; only the texts and the button change below.
            dialog.onPushButton1 += OnRetire;

            // Replay is checked before watch, so a match that is both uses the replay texts.
            if (GameMgr.GetIns().IsReplayBattle)
            {
                dialog.SetTitleLabel(systemText.Get("Common_0021"));
                dialog.SetText(systemText.Get("Battle_0471"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn);
                dialog.SetButtonText(systemText.Get("Dia_Battle_003_Button_2"));
            }
            else if (GameMgr.GetIns().IsWatchBattle)
            {
                dialog.SetTitleLabel(systemText.Get("Common_0021"));
                dialog.SetText(systemText.Get("Battle_0462"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn);
                dialog.SetButtonText(systemText.Get("Dia_Battle_003_Button_2"));
            }
            else
            {
                dialog.SetTitleLabel(systemText.Get("Battle_0099"));
                if (BattleManagerBase.GetIns().IsPuzzleMgr)
                {
                    // 詰将バトルの場合は専用の投了確認ダイアログを表示する
                    dialog.SetText(systemText.Get("Puzzle_Retire"));
                }
                else
                {
                    dialog.SetText(systemText.Get("Battle_0100"));
                }
                dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn);
                dialog.SetButtonText(systemText.Get("Dia_Battle_003_Button"));
            }

            AddPopUpPanel(dialog, BattleDialogItem.Retire); // ダイアログを選択不可にするための対象に追加
            return dialog;
        }

        public DialogBase CreateBattleSetting()
        {
            // Every open dialog is cleared before the settings dialog is created.
            UIManager.GetInstance().dialogAllClear();
            return Wizard.Dialog.Setting.SettingBase.CreateDialog(Wizard.Dialog.Setting.SettingBase.Type.NORMAL);
        }

        public override bool IsTouchable()
        {
            // Touch is blocked while any CanNotTouchCardVfx is still running; with none queued, or
            // all of them ended, the hand is touchable.
            var vfxs = BattleMgr.VfxMgr.GetVfxList<CanNotTouchCardVfx>();

            if (vfxs.Any() && !vfxs.All(s => s.IsEnd))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing; for this view, touchability is decided only by the Vfx check in
        /// IsTouchable.
        /// </summary>
        public override void SetTouchable(bool enable)
        {
        }
        public void ResetTouchable()
        {
            this.BattleMgr.VfxMgr.ResetCanNotTouchCardVfx();
        }

        /// <summary>
        /// Wraps the dialog with its item type for ClearDifferentiatePopUp and GetPopupPanelList;
        /// the wrapper removes itself from the list when the dialog closes.
        /// </summary>
        public void AddPopUpPanel(DialogBase dia, BattleDialogItem diaItem)
        {
            // ダイアログを選択不可にするための対象に追加
            var dialogObj = new BattleDialog(dia, diaItem);
            PopUpPanelList.Add(dialogObj);

            // ダイアログを閉じた時のコールバックにダイアログを削除する無名関数を登録
            dia.OnClose += () =>
            {
                PopUpPanelList.Remove(dialogObj);
            };
        }

        /// <summary>
        /// Same tracking as for dialogs, for popups that are not dialogs.
        /// </summary>
        public void AddPopUpPanel(NonDialogPopup popup, BattleDialogItem item)
        {
            var dialog = new BattleDialog(popup, item);
            PopUpPanelList.Add(dialog);
            popup.OnClose += () =>
            {
                PopUpPanelList.Remove(dialog);
            };
        }

        /// <summary>
        /// The base recovery always gets true for focus. The flag only decides whether HandFocus
        /// runs after the rest has finished.
        /// </summary>
        public override VfxBase Recovery(bool doseFirst, bool isFocusHand = true)
        {
            // カード情報表示系を非表示
            var result = base.Recovery(doseFirst, true);

            ParallelVfxPlayer playerViewVfx = ParallelVfxPlayer.Create();
            playerViewVfx.Register(result);

            // Runs in parallel with the base recovery: it clears the no-touch effects and forces
            // the turn-end button back on.
            playerViewVfx.Register(InstantVfx.Create(() =>
            {
                //PlayerTurnStart用処理
                // タッチ不可Vfxを削除しタッチ可能に
                ResetTouchable();

                // ターンエンドボタン
                ForceShowTurnEndButton();
            }));

            SequentialVfxPlayer vfxList = SequentialVfxPlayer.Create(playerViewVfx);

            if (isFocusHand)
            {
                // ハンドフォーカス
                vfxList.Register(HandView.HandFocus());
            }

            return vfxList;

        }

        /// <summary>
        /// Hides the frame effect of every attackable class or in-play card that is not one of the
        /// targets.
        /// </summary>
        public override VfxBase HideCardAttackEffects(IList<BattleCardBase> _targetCards)
        {
            ParallelVfxPlayer result = ParallelVfxPlayer.Create();
            List<BattleCardBase> lists = BattleManagerBase.GetIns().BattlePlayer.ClassAndInPlayCardList;

            for (int n = 0; n < lists.Count; n++)
            {
                var inPlayCard = lists[n];
                if (inPlayCard.Attackable && !_targetCards.Contains(inPlayCard))
                {
                    // inPlayCard is declared inside the loop, so each queued lambda keeps its own
                    // card.
                    result.Register(InstantVfx.Create(() => inPlayCard.BattleCardView._inPlayFrameEffect.HideFrameEffect()));//表示中のフレームエフェクトを消す
                }
            }
            return result;
        }

        /// <summary>
        /// Three stages in sequence: load the hand card resources, recover all card views in
        /// parallel, then reparent and attach each card to the hand in parallel.
        /// </summary>
        public override VfxBase RecoveryInHandCards()
        {
            ParallelVfxPlayer vfxList = ParallelVfxPlayer.Create();
            ParallelVfxPlayer handAttachVfxList = ParallelVfxPlayer.Create();
            foreach (BattleCardBase card in _battlePlayer.HandCardList)
            {
                var cardView = card.BattleCardView;
                card.SetOnDraw(false);
                vfxList.Register(card.BattleCardView.RecoveryInHand());

                var handAddtionVfxList = SequentialVfxPlayer.Create();
                handAddtionVfxList.Register(new PlayerDrawCardToHandVfx.ChangePlayerHandCardParentVfx(cardView));
                handAddtionVfxList.Register(InstantVfx.Create(() =>
                {
                    // Each card is added to the view at index 0 and attached to the hand control
                    // after its parent has been changed.
                    HandView.AddCardToView(cardView, 0, false);
                    _battlePlayer.HandControl.AttachCardView(cardView);
                }));
                handAttachVfxList.Register<SequentialVfxPlayer>(handAddtionVfxList);
            }

            return SequentialVfxPlayer.Create(BattleMgr.LoadCardResources(_battlePlayer.HandCardList), vfxList, handAttachVfxList);
        }

        public override VfxBase RecoveryMulligan()
        {
            ParallelVfxPlayer result = ParallelVfxPlayer.Create();
            foreach (var card in _battlePlayer.HandCardList)
            {
                // Clears the draw state and loads each hand card's resources in parallel.
                card.SetOnDraw(false);
                result.Register(card.BattleCardView.LoadResource());
            }
            return result;
        }

        public override VfxBase RecoveryTurnStart()
        {
            var baseVfx = base.RecoveryTurnStart();

            // The turn-end button, with its effect, is shown only after the base turn-start
            // recovery has finished.
            return SequentialVfxPlayer.Create(baseVfx, InstantVfx.Create(() => ShowTurnEndButton(true)));
        }

        protected override HandViewBase CreateHandView(GameObject gameObject)
        {
            var manaView = _battlePlayer.Class.BattleCardView;
            // The class card's view is passed as the mana view, and the choice-brave button object
            // set in Setup is passed in too.
            return new PlayerHandView(gameObject, EpPanel, manaView, BattleMgr, _battlePlayer.BattleCamera, PlayerChoiceBraveButtonUI.gameObject);
        }

        protected override PlayQueueViewBase CreatePlayQueueView()
        {
            return new PlayerPlayQueueView(_battlePlayer.BattleCamera);
        }

        protected override InPlayViewBase CreateInPlayView(GameObject gameObject)
        {
            return new PlayerInplayView(gameObject);
        }


        public DialogBase ShowFusionCardPlayDialog(EventDelegate onClickOk, System.Action onClose)
        {
            SoundMgr.PlaySe(Se.TYPE.SYS_TURN_END_CONFIRM, false);
            SystemText systemText = Data.SystemText;
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            dialog.SetTitleLabel(systemText.Get("Battle_0510"));
            dialog.SetText(systemText.Get("Battle_0511"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
            dialog.SetButtonText(systemText.Get("Battle_0512"));
            // The caller's delegate handles the OK button and onClose runs when the dialog closes;
            // the dialog is tracked as a fusion popup.
            dialog.SetButtonDelegate(onClickOk);
            dialog.OnClose += onClose;

            AddPopUpPanel(dialog, BattleDialogItem.FusionCardPlay);

            return dialog;
        }
        #endregion

        #region オーバーライド元に無い関数
        public override Transform ChoiceBraveButtonTransform
        {
            // Read through the button UI on every access.
            get { return PlayerChoiceBraveButtonUI.GetButtonTransform(); }
        }

        public override bool IsShowCantChoiceBraveText
        {
            get
            {
                // True only in Avatar format and outside watch battles, when choice brave is
                // allowed this turn but cannot be used right now.
                return
                    Data.CurrentFormat == Format.Avatar &&
                    !GameMgr.GetIns().IsWatchBattle &&
                    _battlePlayer.CanChoiceBraveThisTurn &&
                    !_battlePlayer.CanChoiceBrave;
            }
        }

        public override void ShowChoiceBraveButton(bool isNewReplay)
        {
            // Each choice-brave method does nothing outside Avatar format.
            if (Data.CurrentFormat != Format.Avatar) return;
            PlayerChoiceBraveButtonUI.ShowButton(isNewReplay);
        }

        public override void UpdateChoiceBraveActivatingEffect(bool isActivating)
        {
            if (Data.CurrentFormat != Format.Avatar) return;
            PlayerChoiceBraveButtonUI.UpdateActivatingEffect(isActivating);
        }

        public override void HideChoiceBraveButton()
        {
            if (Data.CurrentFormat != Format.Avatar) return;
            PlayerChoiceBraveButtonUI.HideButton();
        }

        public override void UpdateChoiceBraveButtonPulsateEffectAndSprite()
        {
            if (Data.CurrentFormat != Format.Avatar) return;
            PlayerChoiceBraveButtonUI.UpdatePulsateEffectAndSprite();
        }

        public override void HideChoiceBraveButtonPulsateEffect()
        {
            if (Data.CurrentFormat != Format.Avatar) return;
            PlayerChoiceBraveButtonUI.DisablePulsateEffect();
        }

        public override VfxBase SetBp(int bp)
        {
            // Outside Avatar format returns NullVfx; otherwise the BP value and the button state
            // are updated when the queue reaches the effect.
            if (Data.CurrentFormat != Format.Avatar) return NullVfx.GetInstance();
            return InstantVfx.Create(() =>
            {
                PlayerChoiceBraveButtonUI.SetBp(bp);
                UpdateChoiceBraveButtonPulsateEffectAndSprite();
            });
        }

        public override Vector3 GetBPLabelPosition()
        {
            // Outside Avatar format the label position is Vector3.zero.
            if (Data.CurrentFormat != Format.Avatar) return Vector3.zero;
            return PlayerChoiceBraveButtonUI.BPLabelPosition;
        }
        #endregion
    }
}
