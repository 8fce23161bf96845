/*
 * Quick-apply replacement for the full evolution animation: it swaps the card image (and the name
 * for choice-evolution cards), refreshes Atk/Life, applies the in-play evolve mask and updates the
 * EP display, with no camera work or timed waits.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    // 進化スキップ用リカバリーVFX 
    public class RecoveryEvolveVfx : EvolveVfxBase
    {
        public RecoveryEvolveVfx(BattleCardBase card, IBattleResourceMgr resourceMgr)
        {
            // 画像、名前差し替え
            Register(new EvolveImageChangeVfx(card, resourceMgr));

            //--CardNameの変更
            if (card.IsChoiceEvolutionCard)
            {
                Register(new EvolveNameChangeVfx(card));
            }

            Register(RefreshAttackAndHealthAfterEvolve(card));
            Register(new EvolveUnitMaskCardInPlayVfx(card.BattleCardView, true));
            var selfPlayer = card.SelfBattlePlayer;
            Register(new UpdateEpVfx(selfPlayer.BattleView, selfPlayer.CurrentEpCount, selfPlayer.EvolveWaitTurnCount));
        }
    }
}
