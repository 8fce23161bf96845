/*
 * Finishes a card play at the end of a touch sequence. Start and Update do nothing and CheckIsEnd
 * is always true, so all the work happens in End. End decides from the force-end, disconnect and
 * turn state, the play queue and the choice-brave flag whether the play goes ahead or is
 * cancelled. Going ahead runs the completion callback, restores the menu, clears the prediction,
 * confirms any pending target selection over the network and may register the play through
 * OperateMgr. Cancelling runs the cancel callback and sends the card back to the hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
    public class PlayCardProcessor : ITouchProcessor
    {
        private readonly BattleManagerBase _battleManager;
        private readonly Prediction _prediction;

        private readonly BattleCardBase _actCard;
        private List<SkillBase> _selectSkills;
        private List<BattleCardBase> _selectedCards;

        /// <summary>
        /// One-shot callbacks: End invokes the one for its path at most once and then nulls it.
        /// </summary>
        private Action _onCompleteLastProcess;
        private Action _onCancelLastProcess;

        private bool _isEvol;
        private bool _isPlayAfterSkillTargetSelect;
        /// <summary>
        /// Makes End skip the force-end and turn checks, but a disconnect still triggers them.
        /// </summary>
        private bool _ignoreStopFlag;
        private bool _isChoiceBrave;

        public PlayCardProcessor(BattleManagerBase battleMgr, BattleCardBase actCard, List<SkillBase> selectSkills, Prediction prediction, bool isChoiceBrave, List<BattleCardBase> selectCards = null, bool ignoreStopFlag = false, bool isPlayAfterSkillTargetSelect = false, Action onCompleteLastProcess = null, Action onCancelLastProcess = null)
        {
            _actCard = actCard;
            _prediction = prediction;
            _selectSkills = selectSkills;
            _battleManager = battleMgr;
            _isChoiceBrave = isChoiceBrave;
            _selectedCards = selectCards;
            _ignoreStopFlag = ignoreStopFlag;
            _isPlayAfterSkillTargetSelect = isPlayAfterSkillTargetSelect;
            _onCompleteLastProcess = onCompleteLastProcess;
            _onCancelLastProcess = onCancelLastProcess;
        }

        public VfxBase Start()
        {
            return NullVfx.GetInstance();
        }

        public VfxBase Update(float dt, Camera camera)
        {
            return NullVfx.GetInstance();
        }

        public VfxWith<ITouchProcessor> End()
        {
            NetworkBattleSender.PlayActionLogMsg += "PlayCardProcessorEnd \n";
            bool isStop = false;
            // Stop conditions are only read when they are not ignored, or when disconnected.
            // Example: _ignoreStopFlag true, connected, IsForceEnd true gives an isStop that stays
            // false, so the play proceeds.
            if (!_ignoreStopFlag || _battleManager.TouchControl.IsDisconnect)
            {
                isStop = _battleManager.TouchControl.IsForceEnd || _battleManager.TouchControl.IsDisconnect || !_battleManager.BattlePlayer.IsSelfTurn;
            }
            // キューにカードが入っている場合は必ず終了
            var playerView = _actCard.SelfBattlePlayer.BattleView;
            // A non-empty play queue overrides stopping unless cards were selected. A queue count
            // of 1 with _selectedCards null or empty sets isStop false even on the opponent's
            // turn.
            if(playerView.PlayQueueView.QueueCount() >= 1 && !_selectedCards.IsNotNullOrEmpty()) {
                isStop = false;
            }

            // A choice-brave play is never stopped here, whatever the checks above found.
            isStop &= !_isChoiceBrave;

            var vfx = SequentialVfxPlayer.Create();
            if (!isStop)
            {
                // Runs before any of the play work below, so the caller's completion step comes
                // first.
                if(_onCompleteLastProcess != null)
                {
                    _onCompleteLastProcess();
                    _onCompleteLastProcess = null;
                }
                var operateMgr = _battleManager.OperateMgr;
                var battleUIContainer = _battleManager.BattleUIContainer;
                // カードプレイ時のdetailやメニュー戻しのフラグ
                var queueCount = _battleManager.BattlePlayer.BattleView.PlayQueueView.QueueCount();
                // The menu comes back only when nothing remains in the play queue, so it stays
                // hidden while queued plays are still resolving.
                if (!battleUIContainer.IsEnableMenu() && queueCount == 0)
                {
                    battleUIContainer.EnableMenu();
                }
                // カードプレイ後の処理で詰まることを避ける。
                playerView.OnCancelPlayCard = null;
                _prediction.Clear();

                // 対象選択後にカードプレイ出来る空白の行動は残っているため終了
                if (_isPlayAfterSkillTargetSelect && _selectedCards != null && _selectedCards.Any())
                {
                    // When the play follows a skill target selection, the last selected card is
                    // confirmed locally and the same completion is sent over the network. The
                    // first select skill's burial-rite flag is passed to both calls, and counts as
                    // false if there are no skills.
                    var lastSelectCard = _selectedCards.Last();
                    operateMgr.CompleteSelectCard(lastSelectCard, false, _actCard, _isChoiceBrave, _selectSkills.FirstOrDefault()?.IsBurialRite ?? false);
                    EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteSelect, _battleManager, lastSelectCard, isLastClickCostHalf: _selectSkills.FirstOrDefault()?.IsBurialRite ?? false, isChoiceBrave:_isChoiceBrave);
                }
                if(!_isChoiceBrave) {
                    // Throws if the card is no longer in the hand at the moment the play is
                    // registered; choice-brave plays skip this check.
                    CheckPlayCardInHand();
                }
                // A choice-brave play is registered only while the player can still use choice
                // brave this turn; otherwise no play is queued, although the completion callback
                // has already run.
                if (!_isChoiceBrave || _actCard.SelfBattlePlayer.CanChoiceBraveThisTurn) {
                    vfx.Register(operateMgr.PlayCard(_actCard, true, _selectedCards, _isEvol, isChoiceBrave: _isChoiceBrave));
                }
            }
            else
            {
                if(_onCancelLastProcess != null)
                {
                    _onCancelLastProcess();
                    _onCancelLastProcess = null;
                }

                // The return-to-hand sequence goes to the VfxMgr's immediate queue rather than the
                // returned vfx. After a 0.1 second wait the play is cancelled, then the card's
                // hand info is shown.
                SequentialVfxPlayer s = SequentialVfxPlayer.Create();
                s.Register(WaitVfx.Create(0.1f));
                s.Register(InstantVfx.Create(() =>
                {
                    _actCard.SelfBattlePlayer.BattleView.CancelPlayCard(_actCard, false, false);
                }));
                s.Register(_actCard.BattleCardView.ShowHandCardInfo(false, true));
                _battleManager.VfxMgr.RegisterImmediateVfx(s);
                // The returned sequence unfocuses the hand and then recalculates which hand cards
                // are playable.
                vfx.Register(_actCard.SelfBattlePlayer.BattleView.HandUnfocus());

                vfx.Register(InstantVfx.Create(() =>
                {
                    _actCard.SelfBattlePlayer.UpdateHandCardsPlayability(false);
                }));

                _battleManager.BattleUIContainer.EnableMenu();
            }
            // No next processor is returned, so the touch chain ends here.
            return new VfxWith<ITouchProcessor>(vfx, null);
        }

        public virtual bool CheckIsEnd()
        {
            return true;
        }

        public void CheckPlayCardInHand()
        {
            // SingleOrDefault also throws if the card appears in the hand more than once; a
            // missing card raises an exception tagged with the card id.
            var card = _actCard.SelfBattlePlayer.HandCardList.SingleOrDefault(c => c == _actCard);
            if (card == null)
            {
                throw new Exception("CheckPlayCardInHand[" + _actCard.CardId + "]");
            }
        }
    }
}
