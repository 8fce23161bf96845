/*
 * Starts the looping heavenly aegis buff on the card's wrap object and finishes immediately. For
 * one specific base card id, the buff starts only when EffectMgr reports that none is already
 * playing on that object. Every other card starts it unconditionally.
 */
namespace Wizard.Battle.View.Vfx
{
    public class HeavenlyAegisStartVfx : VfxBase
    {
        private readonly IBattleCardView _cardView;

        public HeavenlyAegisStartVfx(IBattleCardView cardView)
        {
            _cardView = cardView;
        }

        public override void Play()
        {
            if (_cardView.CardInfo.BaseParameter.BaseCardId == 129241020)
            {
                if (GameMgr.GetIns().GetEffectMgr()
                        .CheckPlayBuff(EffectMgr.EffectType.STT_LOOP_HEAVENLYAEGIS_1, _cardView.CardWrapObject) == null)
                {
                    GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_HEAVENLYAEGIS_1,
                        _cardView.CardWrapObject);
                }
            }
            else
            {
                GameMgr.GetIns().GetEffectMgr()
                    .StartBuff(EffectMgr.EffectType.STT_LOOP_HEAVENLYAEGIS_1, _cardView.CardWrapObject);            
            }


            IsEnd = true;
        }
    }
}
