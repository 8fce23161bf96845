/*
 * Tracks a press or drag on a card and turns it into the next step of a touch sequence. Update
 * runs each frame: it stops on menu, turn or quit-dialog changes, moves a dragged hand card to
 * follow the pointer, and flags a release when the pointer lets go. CheckIsEnd turns true once a
 * stop or release is flagged. End then returns the card to the hand, may open its detail panel, or
 * hands off to a SetCardProcessor to play it. The mouse path (UseCustomMouse) and the touch path
 * read input differently, and mouse drag distance is measured from the pointer position saved in
 * the constructor.
 */
using UnityEngine;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Popup;
using Wizard.Battle.View.Vfx;
using Wizard.Loader;

namespace Wizard.Battle.Touch
{
    public class SelectCardProcessor : ITouchProcessor
    {
        protected readonly BattleCardBase _actCard;
        protected readonly BattleManagerBase _battleManager;
        protected readonly InputMgr _inputManager;
        protected readonly OperateMgr _operateMgr;
        protected readonly BattlePlayer _battlePlayer;
        protected readonly IPlayerView _battlePlayerView;
        private readonly TouchControl _touchControl;
        private readonly BattleUIContainer _battleUIContainer;

        /// <summary>
        /// _stopSelectFlag ends the gesture without a play; _isReleaseCard ends it as a normal
        /// release, which End may turn into a play.
        /// </summary>
        private bool _stopSelectFlag;
        private bool _isReleaseCard;
        /// <summary>
        /// Only when the press began on this card does a moved press count as a drag in the mouse
        /// selection checks.
        /// </summary>
        private bool _isPressCard;

        /// <summary>
        /// On the mouse path this is compared with the card's local y position, not with pointer
        /// distance. A card dragged past the pointer threshold but sitting at local y 250 is not
        /// played.
        /// </summary>
        private const float DRAG_DISTANCE_PC = 300f;

        private Vector2 _mousePositionStart = Vector2.zero;

        public SelectCardProcessor(BattleManagerBase battleMgr, BattleCardBase actCard, InputMgr inputMgr, bool isPressCard)
        {
            _battleManager = battleMgr;
            _battlePlayer = battleMgr.BattlePlayer;
            _battlePlayerView = _battlePlayer.PlayerBattleView;
            _operateMgr = battleMgr.OperateMgr;
            _actCard = actCard;
            _inputManager = inputMgr;
            _touchControl = _battleManager.TouchControl;
            _battleUIContainer = _battleManager.BattleUIContainer;
            _isPressCard = isPressCard;

            // カードジェネレーターフィールドも含めて初回のクリック位置を取る。
            _mousePositionStart = Input.mousePosition;
        }

        public VfxBase Start()
        {
            // A gesture that begins while a cancel condition holds is flagged at once, so it ends
            // at the first CheckIsEnd.
            _stopSelectFlag = IsCancel();
            return NullVfx.GetInstance();
        }

        public VfxBase Update(float dt, Camera camera)
        {
            // Cancelling mid-gesture clears the drag arrow and the lock-on and refreshes the
            // turn-end pulse before flagging the stop; the rest of the frame is skipped.
            if (IsCancel())
            {
                _battlePlayerView.DragArrowStop(_battleManager);
                _battlePlayerView.ReleaseLockOnTarget();
                _battlePlayerView.UpdateTurnEndPulseEffect();
                _stopSelectFlag = true;
                return NullVfx.GetInstance();
            }

            if (BattleManagerBase.UseCustomMouse)
            {
                // With the mouse, an open menu or lost window focus also stops the gesture, but
                // the rest of this frame still runs.
                if (_battlePlayerView.IsMenuOpen || !BattleManagerBase.GetIns().HasFocus)
                {
                    _stopSelectFlag = true;
                }
            }

            var mousePosition = Input.mousePosition;
            // Fixed depth of 1.5 in front of the camera, used to turn the pointer into the world
            // position of the dragged card.
            Vector3 screenPosition = new Vector3(mousePosition.x, mousePosition.y, 1.5f);

            if (IsContinueSelection()) // 押している
            {
                // While a field detail is shown, another selection is running, it is the
                // opponent's turn or the card is being drawn, the held card is left untouched.
                if (_battlePlayerView.IsFieldDetailOn() || _battlePlayerView.IsSelecting || !_battleManager.BattlePlayer.IsSelfTurn || _actCard.IsOnDraw)
                {
                    return NullVfx.GetInstance();
                }
                if (_actCard.IsPlayer && _actCard.IsInHand)
                {
                    if (_actCard.IsOnMove) // カードが動いている中
                    {
                        // Menu and log button are hidden while a card is dragged; End turns both
                        // back on.
                        if (_battleUIContainer.IsEnableMenu())
                        {
                            _battleUIContainer.DisableMenu();
                            BattleLogManager.GetInstance().DisableButton();
                        }
                        Vector3 worldPosition = _battleManager.Camera.Camera.ScreenToWorldPoint(screenPosition);
                        _battlePlayerView.MoveCard(_actCard, worldPosition);
                        // The card went past the drag threshold and was brought back below it. It
                        // returns to the hand and an empty selection is sent over the network;
                        // with the mouse the gesture also stops.
                        if (!IsOverDragDistanceHandPlay() && _inputManager.WentOverDrag)
                        {
                            _touchControl.StopMovingHandCard(_actCard);
                            EmitHandUtility.SendSelectObject(_battleManager, null);
                            if (BattleManagerBase.UseCustomMouse)
                            {
                                _stopSelectFlag = true;
                            }
                        }
                    }
                    else if (IsOverDragDistanceHandPlay())
                    {
                        // The card is not moving yet but has been dragged far enough, so
                        // TouchControl is told a hand play is starting (true on touch, false with
                        // the mouse) and the frame ends.
                        _touchControl.WillPlayCardFromHand(!BattleManagerBase.UseCustomMouse);
                        return NullVfx.GetInstance();
                    }
                }
            }
            // 離した
            else if (IsStopSelection())
            {
                // Only the touch path hides the alert dialogue on release.
                if (!BattleManagerBase.UseCustomMouse)
                {
                    HideAlert();
                }

                _battlePlayerView.DragArrowStop(_battleManager);
                _isReleaseCard = true;
            }
            return NullVfx.GetInstance();
        }

        public virtual VfxWith<ITouchProcessor> End()
        {
            // Log button and menu are restored on every exit, which undoes the hiding done while
            // dragging.
            BattleLogManager.GetInstance().EnableButton();
            _battleUIContainer.EnableMenu();

            var vfx = SequentialVfxPlayer.Create();
            var next = default(ITouchProcessor);

            // A stop takes priority over a release; if neither is set, the gesture ended some
            // other way.
            if (_stopSelectFlag)
            {
                _battlePlayerView.DragArrowStop(_battleManager);
                _battlePlayerView.ReleaseLockOnTarget();
                if (BattleManagerBase.UseCustomMouse && _actCard.IsInHand)
                {
                    StopMovingHandCard();
                }
            }
            else if (_isReleaseCard)
            {
                // Only a card that is being dragged can be played from a release. Its move is
                // cancelled at its current local position and rotation first.
                if (_actCard.IsOnMove)
                {
                    _battlePlayerView.MoveCardCancel(_actCard, _actCard.BattleCardView.GameObject.transform.localPosition, _actCard.BattleCardView.GameObject.transform.localRotation);
                    // The card is played if it was dragged far enough, or if the play shortcut is
                    // set to double click and one occurred. The next processor then sets the card.
                    if (OverDragDistancePlay() || UsePlayShortcutDoubleClick())
                    {
                        next = _touchControl.CreateSetCardProcessor(_actCard);
                        EmitHandUtility.SendSelectObject(_battleManager, null);
                    }
                    else
                    {
                        if (_actCard.IsPlayer && _actCard.IsInHand)
                        {
                            StopMovingHandCard();

                            // With the detail shortcut set to double click, a double click opens
                            // the hand card detail after the card returns to the hand.
                            if (UseDetailShortcutDoubleClick())
                            {
                                HideAlert();
                                _touchControl.StartOpenHandDetail(_actCard, !_actCard.IsInHand && Input.mousePosition.x < UnityEngine.Screen.width / 2f);
                            }
                        }
                    }
                }
            }
            else
            {
                // Mouse path only: a gesture that ended with neither stop nor release still
                // returns the card to the hand and sends an empty selection.
                if (BattleManagerBase.UseCustomMouse)
                {
                    if (_actCard.IsInHand)
                    {
                        StopMovingHandCard();
                    }
                    EmitHandUtility.SendSelectObject(_battleManager, null);
                }
            }
            return new VfxWith<ITouchProcessor>(vfx, next);
        }

        public virtual bool CheckIsEnd()
        {
            return _isReleaseCard || _stopSelectFlag;
        }

        private void StopMovingHandCard()
        {
            _touchControl.StopMovingHandCard(_actCard);
        }

        private void HideAlert()
        {
            // There is no alert to hide while watching a battle.
            if(GameMgr.GetIns().IsWatchBattle) {
                return;
            }
            ((IBattlePlayerView)_battlePlayerView).HideAlertDialogue();
        }

        private bool UseDetailShortcutDoubleClick()
        {
            return OptionSettingWindow.ShortcutDetailPanel == OptionSettingWindow.ShortcutDetail.DoubleClick && _inputManager.IsDoubleClick();
        }

        private bool UsePlayShortcutDoubleClick()
        {
            return OptionSettingWindow.ShortcutPlay == OptionSettingWindow.Shortcut.DoubleClick && _inputManager.IsDoubleClick();
        }

        /// <summary>
        /// ドラッグ距離がプレイできる基準に達していたら
        /// </summary>
        /// <returns></returns>
        private bool OverDragDistancePlay()
        {
            // The mouse needs both the pointer drag distance and the card lifted above
            // DRAG_DISTANCE_PC; touch needs only the drag distance.
            if (BattleManagerBase.UseCustomMouse)
            {
                return IsOverDragDistanceHandPlay() && _actCard.BattleCardView.GameObject.transform.localPosition.y > DRAG_DISTANCE_PC;
            }
            else
            {
                return IsOverDragDistanceHandPlay();
            }
        }

        /// <summary>
        /// 今の状態が[選択状態]として不適切であるかどうか
        /// </summary>
        private bool IsCancel()
        {
            // True if any one holds: the menu is open, the touch was cancelled, it is the
            // opponent's turn, or the quit dialog is showing.
            return _battlePlayer.PlayerBattleView.IsMenuOpen || _touchControl.IsTouchCancel || !_battlePlayer.IsSelfTurn || UIManager.GetInstance().IsQuitDialog();
        }


        /// <summary>
        /// [.で掴んで操作]中か
        /// </summary>
        private bool IsContinueSelection()
        {
            if (BattleManagerBase.UseCustomMouse)
            {
                if(_actCard != null)
                {
                    if(_actCard.IsInplay || _actCard.IsClass)
                    {
                        // フィールドクリック中はスキップ
                        return false;
                    }
                }

                if (_inputManager.IsDoubleClick())
                {
                    // 掴み状態へ移りません
                    return false;
                }

                // For a moved press that began on this card, holding continues until the drag
                // passes the threshold and also while it stays past it. Only dropping back below
                // the threshold after going over ends the hold. Any other state counts as held
                // only while InputMgr reports no new event.
                if (_inputManager.IsDownMoved() && _isPressCard)
                {
                    return !_inputManager.WentOverDrag || IsOverDragDistanceHandPlay();
                }

                return _inputManager.IsNone();
            }
            else
            {
                return _inputManager.IsPress();
            }
        }

        /// <summary>
        /// [.掴んで操作]を止める状態か
        /// </summary>
        private bool IsStopSelection()
        {
            if (BattleManagerBase.UseCustomMouse)
            {
                if (_actCard != null)
                {
                    if (_actCard.IsInplay || _actCard.IsClass)
                    {
                        // フィールドクリックに切り替えるフラグなので止めて良し
                        return true;
                    }
                }

                if (_inputManager.IsDownMoved() && _isPressCard)
                {
                    // This is the exact negation of the matching branch in IsContinueSelection, so
                    // a moved press is either held or stopped, never both. Example: WentOverDrag
                    // true and now under the distance gives continue false and stop true.
                    return _inputManager.WentOverDrag && !IsOverDragDistanceHandPlay();
                }
                // Otherwise a button release, a click or a double click stops the hold.
                return _inputManager.IsUp() || _inputManager.IsDoubleClick() || _inputManager.IsClick();
            }
            else
            {
                return _inputManager.IsUp();
            }

        }

        /// <summary>
        /// ドラッグした距離がプレイする規定ピクセル数に達していた場合はTrue
        /// </summary>
        /// <returns></returns>
        private bool IsOverDragDistanceHandPlay()
        {
            if (BattleManagerBase.UseCustomMouse)
            {
                // The mouse measures from the position saved in the constructor; touch uses the
                // overload without a start position.
                return _inputManager.IsOverDragDistanceHandPlay(_mousePositionStart);
            }
            else
            {
                return _inputManager.IsOverDragDistanceHandPlay();
            }
        }
    }
}
