namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// Ambush ends: the looping ambush buff on the card stops.
    /// </summary>
    public class SneakStopVfx : VfxBase
    {
        private readonly IBattleCardView _cardView;

        public SneakStopVfx(IBattleCardView cardView)
        {
            _cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_SNEAK_1, _cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
