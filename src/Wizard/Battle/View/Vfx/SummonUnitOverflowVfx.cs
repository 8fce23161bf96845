/*
 * Builds the overflow summon sequence. For non-token summons outside recovery, the orb flight runs
 * first, then camera shake and overflow placement run together. Otherwise only the overflow
 * placement is registered.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class SummonUnitOverflowVfx : SequentialVfxPlayer
    {
        public SummonUnitOverflowVfx(BattleCardBase pickCard, int overflowIndex, bool isToken, IBattleResourceMgr resourceMgr, VfxBase summonEffect = null)
        {
            var parallelVfx = ParallelVfxPlayer.Create();

            // Scale is reset at construction time, before any step plays.
            pickCard.BattleCardView.GameObject.transform.localScale = Vector3.one;
            if (!isToken && !BattleManagerBase.GetIns().IsRecovery)
            {
                Register(new SummonCardTransformToOrbVfx(pickCard));
                parallelVfx.Register(new SummonCardShakeCameraVfx(pickCard));
            }

            parallelVfx.Register(new SummonOverflowCardInPlayVfx(pickCard, overflowIndex, resourceMgr, summonEffect));
            Register(parallelVfx);
        }
    }
}
