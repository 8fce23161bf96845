/*
 * Drives a card-choice step. The constructor builds choice token cards from the first choice skill
 * and hides the turn-end and log buttons. Start shows the choice UI and reports the start to
 * OperateMgr and the network. Update, called each frame, toggles selections on clicks until the
 * required count is reached, or sets the stop flag on cancel. Once CheckIsEnd is true, End either
 * plays the chosen cards and clears the leftover tokens, or cancels, and returns the next
 * processor. The completion callback gathered in _onCompleteChoice goes to that next processor or
 * is run directly when evolving.
 */
using Cute;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
    public partial class ChoiceTouchProcessor : ITouchProcessor
    {
        // 選択スキルを持つメインとなるカード（選択してカードを引くようなスキルを持っているカード）
        protected readonly BattleCardBase _actCard;

        // 選択スキルで選択可能なカード
        private List<BattleCardBase> _choiceCards;

        // 選択結果
        private List<BattleCardBase> _chosenCards;

        protected readonly InputMgr _inputMgr;
        protected readonly OperateMgr _operateMgr;
        protected readonly BattlePlayer _battlePlayer;
        private readonly Prediction _prediction;
        private readonly BattleManagerBase _battleManager;

        /// <summary>
        /// Recovery counts as selecting whatever the local flag holds.
        /// </summary>
        protected bool IsSelectNow => BattleManagerBase.GetIns().IsRecovery || _isSelectNow;

        protected bool _isSelectNow;
        /// <summary>
        /// Set when the choice is abandoned: battle end, loss of turn, a cancel request, or an
        /// empty-area tap. End treats it as a cancel even if the selection was complete.
        /// </summary>
        private bool _stopFlag;
        
        /// <summary>
        /// Card whose choice button was clicked last. It is reset to null on stop, and End pairs
        /// null with _stopFlag to end the blocking vfx.
        /// </summary>
        protected BattleCardBase _chosenCard;
        /// <summary>
        /// The caller's list object itself, not a copy. End removes the consumed skill from it, and
        /// any skills left continue into target selection.
        /// </summary>
        private List<SkillBase> _choiceSkills;
        private SkillBase _choiceSkill;
        /// <summary>
        /// Set once the selection count equals _choiceNumber. Nothing here clears it, so a
        /// completed choice cannot be reopened by later clicks.
        /// </summary>
        private bool _choiceCompleteFlag;
        private bool _isEvolve;
        private BattleCardBase _accelerateCard;
        private BattleUIContainer _battleUIContainer;
        /// <summary>
        /// Overwritten in the constructor by the count the skill requires.
        /// </summary>
        private int _choiceNumber = 1;
        /// <summary>
        /// Upper bound for the detail panel size. A larger user setting is clamped, for example 100
        /// becomes 90.5.
        /// </summary>
        private const float DETAIL_PANEL_SIZE_PERCENT = 90.5f;
        /// <summary>
        /// Blocks card touches after an empty-tap cancel. End ends it and sets it back to null.
        /// </summary>
        private CanNotTouchCardVfx _canNotTouchCardVfx;

        /// <summary>
        /// Multicast delegate built on completion. It is not invoked here but passed on, or run
        /// directly on the evolve path.
        /// </summary>
        private Action _onCompleteChoice;
        private bool _isChoiceBrave;

        /// <summary>
        /// choiceSkills must hold at least one skill, since index 0 is read directly and an empty
        /// list throws ArgumentOutOfRangeException.
        /// </summary>
        public ChoiceTouchProcessor(
            BattleManagerBase battleMgr, 
            BattleCardBase actCard, 
            Prediction prediction, 
            List<SkillBase> choiceSkills, 
            bool isEvolve,
            bool isChoiceBrave,
            BattleCardBase accelerateCard = null)
        {
            _battleManager = battleMgr;
            _battlePlayer = battleMgr.BattlePlayer;
            _operateMgr = battleMgr.OperateMgr;
            _actCard = actCard;
            _inputMgr = GameMgr.GetIns().GetInputMgr();
            _prediction = prediction;
            _isEvolve = isEvolve;
            _accelerateCard = accelerateCard;

            // Both players start this choice with empty last-target lists.
            _actCard.SelfBattlePlayer.LastTargetCardsList.Clear();
            _actCard.OpponentBattlePlayer.LastTargetCardsList.Clear();
            
            _choiceSkills = choiceSkills;
            // Only the first skill defines the tokens and the required count. The rest are used
            // after End removes this one.
            _choiceSkill = choiceSkills[0];
            _chosenCards = new List<BattleCardBase>();
            _choiceCards = ChoiceUtility.CreateChoiceTokenCards(_actCard, _battlePlayer.PlayerBattleView, _choiceSkill, _battleManager);
            _isChoiceBrave = isChoiceBrave;
            BattleLogManager.GetInstance().DisableButton();
            _battlePlayer.PlayerBattleView.HideTurnEndButton();

            _battleUIContainer = _battleManager.BattleUIContainer;

            // Used as the completion threshold and in the alert and button-sprite updates.
            _choiceNumber = ChoiceUtility.GetNumberOfCardsToSelect(_choiceSkill);
        }

        /// <summary>
        /// Returns a sequence that plays the choice UI show. The touch-block vfx runs immediately
        /// and is ended only after the show finishes, so cards cannot be picked mid-animation.
        /// </summary>
        public VfxBase Start()
        {
            var vfx = SequentialVfxPlayer.Create();
            vfx.Register(_battlePlayer.BattleView.StartShowChoice(_actCard, _choiceSkill, _choiceCards, _isEvolve, _accelerateCard, _isChoiceBrave));

            // The start is reported locally and over the network before any input is read.
            _battleManager.OperateMgr.StartChoiceCard(_actCard, _isEvolve, _choiceCards, _isChoiceBrave);
            EmitHandUtility.SendSelectSkill(
                NetworkBattleSender.SELECT_SKILL_OPERATION.StartChoiceSelect,
                _battleManager,
                _actCard,
                _isEvolve);

            var canNotTouchVfx = new CanNotTouchCardVfx(true);
            BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(canNotTouchVfx);

            vfx.Register(InstantVfx.Create(() => canNotTouchVfx.End()));

            return vfx;
        }

        public virtual VfxBase Update(float dt, Camera camera)
        {
            // The menu is forced off every frame, so anything that re-enabled it does not stay
            // enabled during the choice.
            if (_battleUIContainer.IsEnableMenu())
            {
                _battleUIContainer.DisableMenu();
            }

            // Battle end stops the choice with no chosen card, which lets End take the cancel
            // path.
            if (_battleManager.IsBattleEnd)
            {
                _stopFlag = true;
                _chosenCard = null;
                return NullVfx.GetInstance();
            }

            // While the view is not touchable, input is neither read nor consumed.
            if (!_battlePlayer.PlayerBattleView.IsTouchable())
            {
                return NullVfx.GetInstance();
            }

            // A menu or touch-cancel request only stops the choice when the play queue holds at
            // most one entry. With two or more queued it is ignored. Losing the turn always stops
            // the choice.
            bool isCanceling = _battlePlayer.PlayerBattleView.IsMenuOpen || _battleManager.TouchControl.IsTouchCancel;
            if (!_battlePlayer.IsSelfTurn || (isCanceling && _actCard.SelfBattlePlayer.BattleView.PlayQueueView.QueueCount() <= 1))
            {
                _stopFlag = true;
                _chosenCard = null;

                return NullVfx.GetInstance();
            }

            // Hover details exist only with the custom mouse: always in Auto mode, otherwise only
            // when the configured shortcut fires this frame.
            bool isShowDetail = BattleManagerBase.UseCustomMouse
                && (OptionSettingWindow.ShortcutDetailPanel == OptionSettingWindow.ShortcutDetail.Auto || UseDetailShortcut());

            // The custom mouse acts on a click, and other input acts on a release.
            if (BattleManagerBase.UseCustomMouse ? _inputMgr.IsClick() : _inputMgr.IsUp())
            {
                UIButton clickedButton = null;
                GameObject detailButton = null;
                // Fills _chosenCard, clickedButton and detailButton by reference when the pointer
                // hit a choice button. _chosenCard stays null otherwise.
                this._battlePlayer.PlayerBattleView.GetCardSelectedWithButton(DetailMgr.GetCamera(), ref clickedButton, ref this._chosenCard, ref detailButton);
                // No button was hit. The hover detail is suppressed this frame so the click result
                // is not overwritten.
                if (_chosenCard == null)
                {
                    isShowDetail = false;
                    // A click on a token body opens its detail panel instead of selecting it.
                    BattleCardBase position = GetCardAtMousePosition(camera);
                    if (position != null )
                    {
                        _battlePlayer.PlayerBattleView.ShowDetailPanelList(
                            _battleManager,
                            _battleManager.OperateMgr,
                            new List<BattleCardBase>() { position }
                            , DetailPanelControl.ShowRequest.CHOICE);

                        var percent = Mathf.Min(DETAIL_PANEL_SIZE_PERCENT, OptionSettingWindow.GetBattleDetailPanelSizePercent());
                        this._battleManager.DetailMgr.DetailPanelControl.SetSize(percent);
                    }
                    else 
                    {
				        // A click counts as empty only if the ray hits no collider tagged
				        // DetailPanel, ChoiceSelectButton or NotCancelCollider.
				        Ray ray = DetailMgr.GetCamera().ScreenPointToRay(Input.mousePosition);
                        var hit = Physics.RaycastAll( ray.origin, ray.direction, Mathf.Infinity ).Any( entry => entry.collider.CompareTag("DetailPanel") || entry.collider.CompareTag("ChoiceSelectButton") || entry.collider.CompareTag("NotCancelCollider"));
                        if (!hit)
                        {
                            // An empty click first closes an open detail panel. Only a click with
                            // no panel open can cancel.
                            if (_battlePlayer.PlayerBattleView.IsDetailOn())
                            {
                                _battlePlayer.PlayerBattleView.HideDetailPanel();
                            }
                            else
                            {     
                                // In the brave form with cancelling not yet armed, this click only
                                // arms it, so a second empty click is needed to cancel.
                                var choiceBraveProcessor = this as ChoiceBraveTouchProcessor;
                                if (choiceBraveProcessor != null && !choiceBraveProcessor.EnableCancel)
                                {
                                    choiceBraveProcessor.EnableCancel = true;
                                }
                                else
                                {
                                    // Stops the choice and blocks touches until End ends this vfx.
                                    _stopFlag = true;
                                    _canNotTouchCardVfx = new CanNotTouchCardVfx(true);
                                    BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
                                }
                            }
                        }
                    }
                }
                else 
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

                    // Membership is by reference, so clicking the same token instance again
                    // deselects it.
                    var alreadySelected = _chosenCards.Any(c => c == _chosenCard);

                    // 同じカードを2回クリックしたらキャンセルする
                    if (alreadySelected)
                    {
                        _chosenCards.Remove(_chosenCard);
                        ChoiceUtility.ToggleChoiceButtonSprite(clickedButton, detailButton, false, _choiceNumber);
                    }
                    else 
                    {
                        _chosenCards.Add(_chosenCard);
                        // Selections are kept in the order of _choiceCards, not in click order.
                        // For tokens [A,B,C] clicked C then A, the list becomes [A,C].
                        _chosenCards = ChoiceUtility.SortSelectedChoiceCards(_choiceCards, _chosenCards);
                        // The last argument tells the sprite update whether this click reached the
                        // required count.
                        ChoiceUtility.ToggleChoiceButtonSprite(clickedButton, detailButton, true, _choiceNumber, false, _chosenCards.Count == _choiceNumber);

                        // 選択したカードが選ばれなかったカードより大きい場合、ソートされた結果選択されたカードが別カードとなることを防ぐ為、
                        // 選択数に達したら以降の選択を受け付けず終了処理をする。
                        if (_chosenCards.Count == _choiceNumber)
                        {
                            _choiceCompleteFlag = true;
                        }
                    }

                    // The callback reads _chosenCard and _chosenCards when it is invoked later,
                    // not at this moment.
                    if (_choiceCompleteFlag) 
                    {
                        _onCompleteChoice += () =>
                        {
                            // A follow-up target selection is needed when the accelerate card, or
                            // else the acting card, has a choice-transform skill or this is a
                            // brave choice, and the first chosen token itself has a select skill.
                            var needSkillSelectAfter = ((_accelerateCard ?? _actCard).Skills.HaveChoiceTransformSkill() || _isChoiceBrave)
                                                       && ChoiceUtility.DoesChoiceCardHaveSelectSkill(_chosenCards[0], _choiceSkill);

                            // Indices are positions in _choiceCards. With tokens [A,B,C] and
                            // chosen [A,C], this passes [0,2].
                            _battleManager.OperateMgr.CompleteChoiceCard(
                                _chosenCard,
                                _isEvolve,
                                _chosenCards,
                                _actCard,
                                _chosenCards.Select(c => _choiceCards.IndexOf(c)).ToList(),
                                needSkillSelectAfter,
                                _isChoiceBrave);

                            EmitHandUtility.SendSelectSkill(
                                NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteChoiceSelect,
                                _battleManager,
                                _chosenCard,
                                _isEvolve,
                                _chosenCards);
                        };
                    }
                    else 
                    {
                        // A partial selection shows progress, for example 1 chosen of 2 required,
                        // and reports the single pick over the network.
                        _battlePlayer.PlayerBattleView.ShowChoiceAlert(_actCard, _isEvolve, _chosenCards.Count, _choiceNumber);

                        EmitHandUtility.SendSelectSkill(
                            NetworkBattleSender.SELECT_SKILL_OPERATION.SelectChoiceCard,
                            _battleManager,
                            _chosenCard,
                            _isEvolve,
                            _chosenCards);
                    }
                }
            }

            // The panel is rebuilt only when the hovered token differs from the one shown, not on
            // every frame.
            if (isShowDetail)
            {
                var card = GetCardAtMousePosition(camera);
                if (card != null)
                {
                    var cardDetail = this._battlePlayer.PlayerBattleView.GetDetailCard();
                    if ((cardDetail == null) || (cardDetail != card))
                    {
                        _battlePlayer.PlayerBattleView.ShowDetailPanelList(
                            _battleManager,
                            _battleManager.OperateMgr,
                            new List<BattleCardBase>() { card }
                            , DetailPanelControl.ShowRequest.CHOICE);

                        var percent = Mathf.Min(DETAIL_PANEL_SIZE_PERCENT, OptionSettingWindow.GetBattleDetailPanelSizePercent());
                        this._battleManager.DetailMgr.DetailPanelControl.SetSize(percent);
                    }         
                }
            }

            // This method always returns an empty vfx. Its effects go through the view, the
            // operate manager and the network sender.
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Builds the closing sequence and picks the next processor. Completion counts only without
        /// a stop and without a disconnect. Anything else goes through one of the cancel paths.
        /// </summary>
        public virtual VfxWith<ITouchProcessor> End()
        {
            // 選択完了処理
            var vfx = SequentialVfxPlayer.Create();

            // 追加発動のカードに対して選択肢的効果を行ったかどうか
            BattleCardBase hasSelectionTransformSkillCard = null;
            var isUseAccelerateCard = _accelerateCard != null;
            
            // A disconnect forces the cancel-style cleanup here and skips the skill removal below.
            var isDisconnection = _battleManager.TouchControl.IsDisconnect;
            VfxBase playCardVfx = NullVfx.GetInstance();
            if (_choiceCompleteFlag && !_stopFlag && !isDisconnection)
            {
                // 選択効果をストップさせる
                ChoiceUtility.StopChoiceEffects(_choiceCards);

                // カードプレイ or 効果の発動
                playCardVfx = _operateMgr.BattleCardSelect(
                    isUseAccelerateCard ? _accelerateCard : _actCard,
                    _chosenCards,
                    from: true,
                    justUsed: false,
                    isUseAccelerateCard,
                    isGute: false,
                    isMyBrave: true);

                // The result decides below whether hidden leftover tokens also unload their
                // resources.
                var haveDuplicateCard = ChoiceUtility.DoesDuplicateCardNotExistInHand(_actCard);

                var haveSelectionTransformSkill = (isUseAccelerateCard ? _accelerateCard : _actCard).Skills
                    .HaveChoiceTransformSkill();

                // 選択残り処理
                foreach (var choiceCard in _choiceCards)
                {
                    var isChosenCard = _chosenCards.Contains(choiceCard);
                    // The chosen token has its own select skill for this choice skill.
                    var chosenCardIsSelectionTransformSkillCard = isChosenCard && ChoiceUtility.DoesChoiceCardHaveSelectSkill(choiceCard, _choiceSkill);

                    if (isChosenCard)
                    {
                        if (haveSelectionTransformSkill)
                        {
                            // 発動カードに選べなかったカードの位置を合わせる
                            if (!chosenCardIsSelectionTransformSkillCard)
                            {
                                // The acting card takes the chosen token's position unless that
                                // token is the transform card kept for targeting.
                                _actCard.BattleCardView.Transform.position = choiceCard.BattleCardView.Transform.position;
                            }
                        }
                        else if (_actCard.IsInHand)
                        {
                            //効果発動時に手札へ戻った事を考慮する(カオティックミミック)
                            _actCard.BattleCardView.Transform.position = choiceCard.BattleCardView.Transform.parent.position;
                            // The acting card, back in hand after the effect, is shown again at
                            // the token's parent position and re-initialised as a hand card.
                            _actCard.BattleCardView.GameObject.SetActive(true);
                            vfx.Register(_operateMgr.InitSetCard(_actCard, _battlePlayer.IsSelfTurn,
                                true, false, true, false, true));
                        }
                    }
                    
                    // One chosen token with a select skill is kept for later targeting under
                    // transform or brave. Every other token is hidden.
                    if ((haveSelectionTransformSkill || _isChoiceBrave) && chosenCardIsSelectionTransformSkillCard)
                    {
                        hasSelectionTransformSkillCard = choiceCard;
                    }
                    else 
                    {
                        // 選択トークンのカードを削除
                        if (haveDuplicateCard)
                        {
                            choiceCard.UnloadResource();
                        }

                        choiceCard.BattleCardView.GameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // 選択かすじ最初に戻る
                if (!_battlePlayer.IsSelfTurn)
                {
                    // The turn has already passed, so the cancel and its cleanup run at once
                    // instead of being queued as vfx.
                    _battleManager.OperateMgr.CancelChoice(_actCard, _isEvolve, _isChoiceBrave);
                    EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CancelChoiceSelect,
                        _battleManager, null, _isEvolve);

                    ChoiceUtility.StopChoiceEffects(_choiceCards);
                    _operateMgr.SelectCancel(_actCard, _actCard.IsPlayer, false, false, true);
                    if (_isEvolve || _isChoiceBrave)
                    {
                        ChoiceUtility.PlayCancelEvolveChoiceAnimation(_choiceCards, _battleManager);
                    }
                }
                else if (!_battleManager.HasFocus || _battleManager.IsBattleEnd)
                {
                    // Without focus or after battle end, the cleanup runs first, then waits 0.1 s,
                    // and only then hides the choice UI.
                    playCardVfx = SequentialVfxPlayer.Create(
                        InstantVfx.Create(() =>
                        {
                            // 選択効果をストップさせる
                            ChoiceUtility.StopChoiceEffects(_choiceCards);
                            _operateMgr.SelectCancel(_actCard, _actCard.IsPlayer, false, false, true);
                            if (_isEvolve || _isChoiceBrave)
                            {
                                ChoiceUtility.PlayCancelEvolveChoiceAnimation(_choiceCards, _battleManager);
                            }
                        }),
                        // 演出十分に動いた後に選択UIで隠す
                        WaitVfx.Create(0.1f),
                        InstantVfx.Create(() =>
                        {
                            _battlePlayer.PlayerBattleView.StopChoiceSelectUI();
                        })
                    );
                }
                else
                {
                    // Normal cancel: the cleanup is deferred into the sequence so it plays after
                    // earlier vfx.
                    playCardVfx = InstantVfx.Create(() => 
                    {
                        // 選択効果をストップさせる
                        ChoiceUtility.StopChoiceEffects(_choiceCards);
                        _operateMgr.SelectCancel(_actCard, _actCard.IsPlayer, false, false, true);
                        if (_isEvolve || _isChoiceBrave)
                        {
                            ChoiceUtility.PlayCancelEvolveChoiceAnimation(_choiceCards, _battleManager);
                        }
                    });
                }

                // On one's own turn the cancel is reported here. The other-turn branch already
                // reported it above, so each path reports once.
                if (_battlePlayer.IsSelfTurn)
                {
                    _battleManager.OperateMgr.CancelChoice(_actCard, _isEvolve, _isChoiceBrave);
                    EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CancelChoiceSelect, _battleManager, null, _isEvolve);
                }
            }

            vfx.Register(playCardVfx);

            // Adds a 0.2 s pause after playing, except when an accelerate card was used.
            if (!isUseAccelerateCard) 
                vfx.Register(WaitVfx.Create(0.2f));

            // ターゲット選択と決定フラグ
            ITouchProcessor newTouch = null;

            // 選択が終わっている場合、選択かすをクラスから抜く
            if (_choiceCompleteFlag && !isDisconnection)
            {
                // Removes the consumed skill from the shared list, so only the remaining skills
                // continue in CreateAfterSelectTouchProcessor.
                _choiceSkills.Remove(_choiceSkill);

                if (hasSelectionTransformSkillCard != null)
                {
                    // The kept token is prepared as a targeting card and re-initialised before the
                    // next processor starts.
                    ChoiceUtility.SetupChoiceCardForSkillTargetSelect(hasSelectionTransformSkillCard);
                    vfx.Register(_operateMgr.InitSetCard(hasSelectionTransformSkillCard, _battlePlayer.IsSelfTurn,
                        true, false, false, false, true));
                }

                newTouch = CreateAfterSelectTouchProcessor(hasSelectionTransformSkillCard);
            }
            else
            {
                // On cancel or disconnect the UI flags are reset and the buttons come back. No
                // next processor is returned.
                _battlePlayer.PlayerBattleView._isEvolutionSkillSelect = false;
                _battlePlayer.PlayerBattleView.UpdateChoiceBraveActivatingEffect(false);
                EnableButtons();
            }

            // Ends the touch block from an empty-tap cancel after the cancel animations. After a
            // battle-end stop the field can be null, hence the check.
            if (_chosenCard == null && _stopFlag)
            {
                vfx.Register(InstantVfx.Create(() =>
                {
                    if (_canNotTouchCardVfx != null)
                    {
                        _canNotTouchCardVfx.End();
                        _canNotTouchCardVfx = null;
                    }
                }));
            }
            
            _battlePlayer.PlayerBattleView.HideDetailPanel();

            return new VfxWith<ITouchProcessor>(vfx, newTouch);
        }

        /// <summary>
        /// Chooses what follows a completed choice: target selection on the chosen token, target
        /// selection with the remaining choice skills, evolution, or card play. The completion
        /// callback and a cancel action go to whichever runs next.
        /// </summary>
        protected ITouchProcessor CreateAfterSelectTouchProcessor(BattleCardBase hasSelectionSkillCard)
        {
            // 選択スキルで対象決定が必要か判定
            // 1.転身型スキルを持っている
            var needsSelectSkillSelection = (_accelerateCard ?? _actCard).Skills.Any(s => s is Skill_transform);

            // Lets the next processor undo the whole choice with the same local and network report
            // as a cancel in End.
            Action cancelAction = () =>
            {
                _battleManager.OperateMgr.CancelChoice(_actCard, _isEvolve, _isChoiceBrave);
                EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CancelChoiceSelect, _battleManager, null, _isEvolve);
            };

            // 転身スキル
            if (needsSelectSkillSelection 
                || _isChoiceBrave && hasSelectionSkillCard != null)
            {
                // NOTE: 現状1選択するスキルのみを想定しています
                var selectedChoiceCard = _chosenCards.First();

                // Only the first chosen token is read. If it has no select-type skill, the code
                // falls through to the evolve or play processor.
                var selectTargetSkills = selectedChoiceCard.GetSelectTypeSkill(false)
                    .ToList();
                
                if (selectTargetSkills.IsNotNullOrEmpty())
                {
                    _battlePlayer.BattleView.SetCancelPlayCardWithChoice(_actCard, _choiceCards);

                    return SkillTargetSelectTouchProcessor.Create(
                        _battleManager, 
                        _actCard,
                        selectTargetSkills, 
                        _prediction, 
                        _chosenCards, 
                        _isEvolve,
                        _isChoiceBrave,
                        selectedChoiceCard,
                        onCompleteChoice: _onCompleteChoice,
                        cancelAction: cancelAction);
                }
            }
            else
            {
                // 転身スキルを持つカードがない場合、発動カードが持つ転身スキルでターゲット選択を継続する
                if (_choiceSkills.IsNotNullOrEmpty())
                {
                    // Continues with the skills still in the shared list after End removed the
                    // consumed one.
                    return SkillTargetSelectTouchProcessor.Create(
                        _battleManager, 
                        _actCard,
                        _choiceSkills, 
                        _prediction, 
                        _chosenCards, 
                        _isEvolve,
                        _isChoiceBrave,
                        null,
                        onCompleteChoice: _onCompleteChoice,
                        cancelAction: cancelAction);
                }
            }

            EnableButtons(!_isChoiceBrave);

            // EvolutionCardProcessor does not receive the callback, so it is run here once and
            // cleared.
            if (_isEvolve)
            {
                if (_onCompleteChoice != null)
                {
                    _onCompleteChoice.Invoke();
                    _onCompleteChoice = null;
                }

                return new EvolutionCardProcessor(_battleManager, _actCard, _inputMgr, null, _chosenCards, null, dontShowAlert: false);
            }
            else
            {
                _battlePlayer.BattleView.SetCancelPlayCardWithChoice(_actCard, _choiceCards);

                // Card play receives both the completion callback and the cancel action, so
                // completing or cancelling happens there.
                return new PlayCardProcessor(_battleManager, _actCard, null, _prediction, _isChoiceBrave, _chosenCards, true, false, _onCompleteChoice, cancelAction);
            }
        }

        /// <summary>
        /// Restores the turn-end button, log button and menu that the constructor and Update
        /// disabled.
        /// </summary>
        private void EnableButtons(bool isUpdateEffectAndSprite = true)
        {
            EnableTurnEndButton();
            BattleLogManager.GetInstance().EnableButton();
            _battleUIContainer.EnableMenu();
        }

        /// <summary>
        /// Returns the token under the pointer. It returns null when there are no tokens, nothing
        /// is hit, or the pointer is also over a detail panel.
        /// </summary>
        private BattleCardBase GetCardAtMousePosition(Camera camera)
        {
            var objects = GetTargetCards();

            if (objects == null)
            {
                return null;
            }

            // 画面クリック位置のオブジェクトを取得
            var clickedObject = TouchControl.FindTouchPositionObject(objects, camera);

            if (clickedObject == null)
            {
                return null;
            }

            // カードの詳細パネルのクリック判定
            Ray ray = DetailMgr.GetCamera().ScreenPointToRay(Input.mousePosition);
            var hit = Physics.RaycastAll(ray.origin, ray.direction, Mathf.Infinity).Any(entry => entry.collider.CompareTag("DetailPanel"));
            if (hit)
            {
                return null;
            }

            // Each collider is a child of its token's view transform. SingleOrDefault throws if
            // two tokens share that transform.
            return _choiceCards.SingleOrDefault(c => c.BattleCardView.Transform == clickedObject.transform.parent);
        }
        
        private IEnumerable<GameObject> GetTargetCards()
        {
            // Null when no tokens exist. A token without a child named Collider makes .gameObject
            // throw NullReferenceException.
            return _choiceCards?.Select(c => c.BattleCardView.Transform.Find("Collider").gameObject);
        }

        /// <summary>
        /// True once the choice is complete or abandoned. The caller then calls End.
        /// </summary>
        public virtual bool CheckIsEnd()
        {
            return _choiceCompleteFlag || _stopFlag;
        }

        protected void EnableTurnEndButton()
        {
            _battlePlayer.PlayerBattleView.ShowTurnEndButton();
        }
        
        /// <summary>
        /// Maps the configured shortcut to this frame's input. In Unity mouse button 1 is right and
        /// 2 is middle. Any other setting besides long press gives false.
        /// </summary>
        private bool UseDetailShortcut()
        {
            var shortcut = OptionSettingWindow.ShortcutDetailPanel;

            if (shortcut == OptionSettingWindow.ShortcutDetail.RightClick)
            {
                return Input.GetMouseButtonDown(1);
            }

            if (shortcut == OptionSettingWindow.ShortcutDetail.MiddleClick)
            {
                return Input.GetMouseButtonDown(2);
            }

            if (shortcut == OptionSettingWindow.ShortcutDetail.DoubleClick)
            {
                return _inputMgr.IsDoubleClick();
            }

            return shortcut == OptionSettingWindow.ShortcutDetail.LongPress && _inputMgr.IsLongPress();
        }
    }
}
