namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// The card can no longer be targeted: the looping can't-be-selected buff on the card.
    /// </summary>
    public class UntouchableStartVfx : VfxBase
    {
        private readonly IBattleCardView _cardView;

        public UntouchableStartVfx(IBattleCardView cardView)
        {
            _cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_UNSELECTED_1, _cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
