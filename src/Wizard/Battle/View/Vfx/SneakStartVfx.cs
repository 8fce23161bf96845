namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// Ambush starts: the looping ambush buff on the card.
    /// </summary>
    public class SneakStartVfx : VfxBase
    {
        private readonly IBattleCardView _cardView;

        public SneakStartVfx(IBattleCardView cardView)
        {
            _cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_SNEAK_1, _cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
