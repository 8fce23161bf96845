/*
 * Builds the effect sequences for a card that is already on the field. Destruction stops the
 * card's resident effect and then plays the in-play destroy effect. Masking uses the
 * field-specific mask effect.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class FieldCardVfxCreator : CardVfxCreatorBase
    {
        public FieldCardVfxCreator(bool isPlayer, BattleCardBase card, IBattleCardView battleCardView,IBattleResourceMgr resourceMgr)
            : base(isPlayer, card, battleCardView, resourceMgr)
        {
        }

        public override VfxBase CreateDestroy(BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
        {
            // Registered steps run in order, so the resident effect is stopped before the destroy
            // effect starts.
            var vfx = SequentialVfxPlayer.Create();
            
            vfx.Register(new ResidentEffectStopVfx(_battleCardView));
            vfx.Register(new DestroyInPlayCardVfx(_battleCardView, deathTypes, battlePlayerBase, _resourceMgr));
            
            return vfx;
        }

        public override VfxBase CreateMaskCardInPlay()
        {
            return new FieldMaskCardInPlayVfx(_battleCardView);
        }
    }
}
