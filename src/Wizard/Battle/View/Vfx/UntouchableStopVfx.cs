namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// The card can be targeted again: its can't-be-selected buff stops.
    /// </summary>
    public class UntouchableStopVfx : VfxBase
    {
        private readonly IBattleCardView _cardView;

        public UntouchableStopVfx(IBattleCardView cardView)
        {
            _cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_UNSELECTED_1, _cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
