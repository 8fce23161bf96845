namespace Wizard.Battle.Mulligan
{
    /// <summary>
    /// The player's touches on the mulligan screen: touching a first-draw card marks it to go back
    /// (or keeps it again); the decide button submits.
    /// </summary>
    public class MulliganOperateControl
    {
        protected readonly PlayerMulliganCtrl _playerMulliganCtrl;

        public MulliganOperateControl(PlayerMulliganCtrl playerMulliganCtrl)
        {
            _playerMulliganCtrl = playerMulliganCtrl;
        }

        /// <summary>False while the player may not choose (already submitted, cards not laid out).</summary>
        public virtual bool IsOperable
        {
            get { return !_playerMulliganCtrl.IsSubmitted && _playerMulliganCtrl.IsSetOnCard; }
        }

        /// <summary>Marks or unmarks the card; true when its mark changed.</summary>
        public virtual bool OnTouchCard(BattleCardBase card)
        {
            if (!IsOperable || !_playerMulliganCtrl.FirstDrawList.Contains(card))
                return false;
            bool isAbandon = _playerMulliganCtrl.ToggleAbandonCard(card);
            int index = _playerMulliganCtrl.FirstDrawList.IndexOf(card);
            BattleManagerBase.GetIns().VfxMgr.RegisterSequentialVfx(
                _playerMulliganCtrl.MoveCardToStaticPosition(card, index, isAbandon));
            return true;
        }
    }

    /// <summary>A watcher chooses nothing: touches never change a mark.</summary>
    public class WatchMulliganOperateControl : MulliganOperateControl
    {
        protected readonly OpponentMulliganCtrl _opponentMulliganCtrl;

        public WatchMulliganOperateControl(PlayerMulliganCtrl playerMulliganCtrl, OpponentMulliganCtrl opponentMulliganCtrl)
            : base(playerMulliganCtrl)
        {
            _opponentMulliganCtrl = opponentMulliganCtrl;
        }

        public override bool IsOperable
        {
            get { return false; }
        }
    }
}
