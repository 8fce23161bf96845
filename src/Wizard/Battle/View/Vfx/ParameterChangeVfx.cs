/*
 * Refreshes a card's health and attack labels together, then pauses briefly unless told not to. It
 * does nothing for a dead card.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class ParameterChangeVfx : SequentialVfxPlayer
	{
		public ParameterChangeVfx (IBattleCardView targetCardView, BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool isDead, bool isEvolve, bool skipWait)
		{
			ParallelVfxPlayer parallelVfxPlayer = ParallelVfxPlayer.Create (new VfxBase[0]);
			// For a dead card nothing is registered, so the sequence plays empty.
			if (!isDead) {
				parallelVfxPlayer.Register<RefreshHealthVfx> (new RefreshHealthVfx (targetCardView, parameterChangeInfo.CurrentHealth, parameterChangeInfo.MaxHealth, parameterChangeInfo.BaseHealth, false));
				parallelVfxPlayer.Register<RefreshAttackVfx> (new RefreshAttackVfx (targetCardView, parameterChangeInfo.CurrentAtk, parameterChangeInfo.BaseAtk, false, false));
				this.Register<ParallelVfxPlayer> (parallelVfxPlayer);
				// The 0.3 s pause is added only when neither isEvolve nor skipWait is set.
				if (!(isEvolve | skipWait)) {
					this.Register<WaitVfx> (WaitVfx.Create (0.3f));
				}
			}
		}
	}
}
