/*
 * Summons a unit into an overflow slot. Four steps are registered in order: place the view at its
 * overflow position, load and play the summon effect, play the card's appearance, and destroy the
 * overflow card. Placement is kept separate from the normal initial placement, which activates the
 * view.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class SummonOverflowCardInPlayVfx : SummonCardInPlayVfx
    {
        public SummonOverflowCardInPlayVfx(BattleCardBase pickCard, int overflowIndex, IBattleResourceMgr resourceMgr, VfxBase summonEffect)
        {
            //ユニットがオーバーフローに入る時のエフェクトを再生している間にユニットの表示用クラスのSetActiveをtrueに設定すると、
            //オーバーフローワープを行う度に先頭のユニットの位置へワープしてSEともにエフェクトが再生されてしまう。
            //このためオーバーフロー用召喚時はSetActive(true)を行う処理をユニット初期配置用に切り出している。

            Register(PrepareOverflowCardForSummonVfx(pickCard, overflowIndex));

            // The summon effect plays only after the card has been placed at its overflow slot.
            Register(LoadAndPlaySummonEffectVfx(pickCard, resourceMgr, summonEffect));

            Register(CardAppearanceVfx(pickCard, false));

            // The overflow card's view is destroyed after its appearance has played.
            Register(new DestroyOverflowCard(pickCard.BattleCardView, pickCard.SelfBattlePlayer, resourceMgr));
        }
        /// <summary>
        /// Runs two things in parallel: setting the local position from the overflow index and the
        /// card's side, and the in-play view change for the card.
        /// </summary>
        private VfxBase PrepareOverflowCardForSummonVfx(BattleCardBase pickCard, int overflowIndex)
        {
            return ParallelVfxPlayer.Create(InstantVfx.Create(() =>
              {
              Vector3 destination = pickCard.SelfBattlePlayer.BattleView.InPlayView.GetPositionInOverflowList(overflowIndex, pickCard.IsPlayer);
              pickCard.BattleCardView.GameObject.transform.localPosition = destination;
          }),
                new ChangeInPlayViewVfx(pickCard.BattleCardView));
        }
    }
}
