/*
 * Runs the mulligan phase while watching a match. InitMulligan must run first, because it creates
 * both side controllers that every other method uses. Each side's card change becomes a sequential
 * effect chain: move each abandoned card, wait, then submit. Completing the mulligan then chains
 * into battle start. Timeouts are disabled. The opponent controller shows its cards, and the
 * sort-out effect reparents the first draws to the keep zone before moving them into place
 * together.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Object = UnityEngine.Object;

namespace Wizard.Battle.Mulligan
{
    public class WatchMulliganMgr : MulliganMgrBase
    {
        protected readonly NetworkBattleSender _networkBattleSender;

        public WatchMulliganMgr()
        {
        }

        /// <summary>
        /// Both controllers are replaced on every call. The opponent controller is built with the
        /// exchange mark enabled. No animation is returned.
        /// </summary>
        public override VfxBase InitMulligan(MulliganInfoControl mulliganInfo, IPlayerView view)
        {
            PlayerMlgCtrl = new WatchPlayerMulliganCtrl(BattleManagerBase.GetIns().BattlePlayer, mulliganInfo, view);
            _opponentMulliganControl = new WatchOpponentMulliganCtrl(BattleManagerBase.GetIns().BattleEnemy,
                mulliganInfo, true);
            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Wraps the base submit effect in a sequential player that holds only that one effect.
        /// </summary>
        public override VfxBase Submit(BattleManagerBase btlMgrIns)
        {
            SequentialVfxPlayer parent = SequentialVfxPlayer.Create();
            parent.Register(base.Submit(btlMgrIns));

            return parent;
        }

        /// <summary>
        /// StartBattle is called while the chain is built, and its effect is queued to play after
        /// the base completion effect.
        /// </summary>
        public override VfxBase CompleteMulligan(BattleManagerBase battleMgr)
        {
            VfxBase parent = base.CompleteMulligan(battleMgr);

            // External buttons get stuck and the details do not close on exit, so close them before battle begins
            battleMgr.TouchControl.ResetDetail();

            SequentialVfxPlayer player = SequentialVfxPlayer.Create();
            player.Register(parent);
            player.Register(battleMgr.StartBattle());
            return player;
        }

        public override VfxBase PlayerChangeCardVfx(BattleManagerBase btlMgrIns)
        {
            List<BattleCardBase> mulliganChangeCardList = null;
            List<int> mulliganChangeCardIndexList = null;
            // Both lists start null, and the controller fills them through ref. They are paired by
            // position, so the index list must be at least as long as the card list.
            PlayerMlgCtrl.GetAbandonCardList(btlMgrIns, ref mulliganChangeCardList, ref mulliganChangeCardIndexList);

            // The player's recording gets an empty after-index array, while the enemy's recording
            // gets the list from its controller.
            btlMgrIns.BattlePlayer.CallRecordingMulligan(mulliganChangeCardList, new int[] { });

            SequentialVfxPlayer parent = SequentialVfxPlayer.Create();
            // For two abandoned cards, the chain is: move, sound, move, sound, then the wait and
            // the submit effect.
            for (int i = 0; i < mulliganChangeCardList.Count; i++)
            {
                parent.Register(MovePlayerCardToAbandon(mulliganChangeCardList[i], mulliganChangeCardIndexList[i]));
                // The sound plays when this step runs, not when the chain is built.
                parent.Register(InstantVfx.Create(() =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_1);
                }));
            }

            // All moves finish before this wait, and the submit effect starts only after it.
            parent.Register(WaitVfx.Create(1));

            parent.Register(PlayerMlgCtrl.SubmitMulliganVfx(mulliganChangeCardList));
            return parent;
        }

        public override VfxBase EnemyChangeCardVfx(BattleManagerBase btlMgrIns)
        {
            List<BattleCardBase> mulliganChangeCardList = null;
            List<int> mulliganChangeCardIndexList = null;
            _opponentMulliganControl.GetAbandonCardList(btlMgrIns, ref mulliganChangeCardList,
                ref mulliganChangeCardIndexList);

            // Unlike the player's, the enemy's recording includes the hand index list its
            // controller holds after the mulligan.
            btlMgrIns.BattleEnemy.CallRecordingMulligan(mulliganChangeCardList,
                _opponentMulliganControl.GetMulliganAfterCardIndexList());

            SequentialVfxPlayer parent = SequentialVfxPlayer.Create();
            for (int i = 0; i < mulliganChangeCardList.Count; i++)
            {
                parent.Register(MoveOpponentCardToAbandon(mulliganChangeCardList[i], mulliganChangeCardIndexList[i]));
                parent.Register(InstantVfx.Create(() =>
                {
                    GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_1);
                }));
            }
            
            parent.Register(WaitVfx.Create(1));

            parent.Register(_opponentMulliganControl.SubmitMulliganVfx(mulliganChangeCardList));
            return parent;
        }

        /// <summary>
        /// These index setters, like the move helpers below, fail if InitMulligan has not run yet.
        /// </summary>
        public void SetPlayerHandCardIndexList(List<int> list)
        {
            PlayerMlgCtrl.SetMulliganAfterCardIndexList(list);
        }

        public void SetOpponentHandCardIndexList(List<int> list)
        {
            _opponentMulliganControl.SetMulliganAfterCardIndexList(list);
        }

        /// <summary>
        /// Keep and abandon differ only in the flag passed to MoveCardToStaticPosition: false for
        /// keep, true for abandon.
        /// </summary>
        public VfxBase MovePlayerCardToKeep(BattleCardBase card, int index)
        {
            return PlayerMlgCtrl.MoveCardToStaticPosition(card, index, false);
        }

        public VfxBase MovePlayerCardToAbandon(BattleCardBase card, int index)
        {
            return PlayerMlgCtrl.MoveCardToStaticPosition(card, index, true);
        }

        public VfxBase MoveOpponentCardToKeep(BattleCardBase card, int index)
        {
            return _opponentMulliganControl.MoveCardToStaticPosition(card, index, false);
        }

        public VfxBase MoveOpponentCardToAbandon(BattleCardBase card, int index)
        {
            return _opponentMulliganControl.MoveCardToStaticPosition(card, index, true);
        }

        /// <summary>
        /// Left empty, so no mulligan timer runs while watching.
        /// </summary>
        protected override void StartTimeout()
        {
        }

        protected override void StopTimeout()
        {
        }
    }

    public class WatchOpponentMulliganCtrl : NetworkOpponentMulliganCtrl
    {
        public WatchOpponentMulliganCtrl(BattlePlayerBase player, MulliganInfoControl mulliganInfo,
            bool isUseExchangeMark) : base(player, mulliganInfo, isUseExchangeMark)
        {
            // Opponent cards are not hidden, so watchers see their faces.
            _isHideCard = false;
        }

        /// <summary>
        /// Sequence: draw, draw effect, a 0.8 wait, sort into the keep zone, a 0.5 wait, then show
        /// each card's normal template.
        /// </summary>
        public override VfxBase StartMulliganVfx(SkillProcessor skillProcessor)
        {
            SequentialVfxPlayer parent = SequentialVfxPlayer.Create();
            parent.Register(DrawFirstMulliganCard());

            parent.Register(new EnemyMulliganDrawVfx(_firstDrawList, GetMulliganInfo()));
            parent.Register(WaitVfx.Create(0.8f));

            // Set to keep card
            parent.Register(_mulliganView.SortFirstDrawsToKeepZone(_firstDrawList));
            parent.Register(WaitVfx.Create(0.5f));

            // Card detail display finished
            parent.Register(InstantVfx.Create(() =>
            {
                // This reads _firstDrawList when the step plays, not when the chain is built.
                foreach (BattleCardBase card in _firstDrawList)
                {
                    card.BattleCardView.CardTemplate.CardNormalTemp.gameObject.SetActive(true);
                }
            }));

            return parent;
        }

        protected override VfxBase _MulliganSwap(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList)
        {
            // The player controller passes true for the first flag and this one passes false; both
            // pass false for the second.
            return _CardSwapAndMoveToStaticPositionVfx(newList, oldList, false, false);
        }
    }

    public class WatchPlayerMulliganCtrl : NetworkPlayerMulliganCtrl
    {
        public WatchPlayerMulliganCtrl(BattlePlayerBase player, MulliganInfoControl mulliganInfo, IPlayerView view) :
            base(player, mulliganInfo, view)
        {
        }

        /// <summary>
        /// Unlike the opponent version, there are no waits. After sorting, each first-draw card
        /// leaves the on-draw state, and _isSetOnCard is set.
        /// </summary>
        public override VfxBase StartMulliganVfx(SkillProcessor skillProcessor)
        {
            SequentialVfxPlayer parent = SequentialVfxPlayer.Create();
            VfxBase drawVfx = DrawFirstMulliganCard();
            parent.Register(drawVfx);
            parent.Register(new PlayerMulliganDrawVfx(_firstDrawList, GetMulliganInfo()));

            // Set to keep card
            parent.Register(_playerMulliganView.SortFirstDrawsToKeepZone(_firstDrawList));

            parent.Register(InstantVfx.Create(() =>
            {
                for (int i = 0; i < _firstDrawList.Count; i++)
                {
                    // This runs after the sort step in the same chain, so cards stay on draw until
                    // they reach the keep zone.
                    _firstDrawList[i].SetOnDraw(false);
                }

                _isSetOnCard = true;
            }));
            return parent;
        }

        protected override VfxBase _MulliganSwap(IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList)
        {
            return _CardSwapAndMoveToStaticPositionVfx(newList, oldList, true, false);
        }
    }

    public class PlayerMulliganCardSortOutVfx : SequentialVfxPlayer
    {
        public PlayerMulliganCardSortOutVfx(GameObject keepZone, IList<BattleCardBase> firstDraws,
            MulliganInfoControl mulliganUI)
        {
            // Reparenting is registered before sorting, so every card is under the keep zone
            // before any move starts.
            Register(ShiftParentVfx(keepZone, firstDraws));
            Register(SortOutCardVfx(keepZone, firstDraws, mulliganUI));
        }

        private VfxBase ShiftParentVfx(GameObject keepZone, IList<BattleCardBase> firstDraws)
        {
            SequentialVfxPlayer parent = SequentialVfxPlayer.Create();
            // The count is taken when the effect is built, but firstDraws[i] is read when it
            // plays, so the list must not shrink between the two.
            int cardCount = firstDraws.Count;
            parent.Register(InstantVfx.Create(() =>
            {
                for (int i = 0; i < cardCount; i++)
                {
                    GameObject cardObject = firstDraws[i].BattleCardView.GameObject;
                    // Each card is deactivated while it is reparented and given layer 10, then
                    // reactivated.
                    cardObject.SetActive(false);
                    cardObject.transform.parent = keepZone.transform;
                    MotionUtils.SetLayerAll(cardObject, 10);
                    cardObject.SetActive(true);
                }
            }));
            return parent;
        }

        private VfxBase SortOutCardVfx(GameObject keepZone, IList<BattleCardBase> firstDraws,
            MulliganInfoControl mulliganUI)
        {
            LocalLog.AccumulateLastTraceLog(nameof(SortOutCardVfx));

            // The moves run in parallel, and card i goes to keep-zone slot i.
            ParallelVfxPlayer parent = ParallelVfxPlayer.Create();
            int cardCount = firstDraws.Count;
            for (int i = 0; i < cardCount; i++)
            {
                parent.Register(MulliganViewBase.MoveCardToMulliganZone(firstDraws[i], keepZone, i, mulliganUI));
            }

            // During recovery the moves are returned without the hand-move sound.
            if (BattleManagerBase.GetIns().IsRecovery)
            {
                return parent;
            }

            // SE_HAND_MOVE_RIGHT
            parent.Register(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_HAND_MOVE_RIGHT);
            }));
            return parent;
        }
    }
}
