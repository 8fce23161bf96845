/*
 * Updates the EP display, then plays an increase or decrease animation chosen by the sign of new
 * minus old usable EP, then waits 0.1 s. Example: old 3 and new 1 give diff −2, so the decrease
 * animation receives 2. During recovery nothing is registered.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// EPの変化エフェクト再生VFX.
	/// </summary>
	public class EpChangeVfx : SequentialVfxPlayer
	{
		public EpChangeVfx(BattlePlayerBase battlePlayer, int oldUsableEpAmount, int newUsableEpAmount, int maxEp)
		{
			//リカバリ中は再生しない
			if (BattleManagerBase.GetIns().IsRecovery) return;

			// Read at construction, so the panel shows the value from that moment, not from play
			// time.
			var nextEvolutionWaitTurn = battlePlayer.EvolveWaitTurnCount;
			var diff = newUsableEpAmount - oldUsableEpAmount;
			Register(InstantVfx.Create(() =>
			{
				battlePlayer.StatusPanelControl.SetEp(nextEvolutionWaitTurn, newUsableEpAmount);
			}));

			//使用可能EP数が増えた
			if (diff >= 0)
			{

				// A change of zero also takes this path, with diff 0.
				Register(battlePlayer.StatusPanelControl.PlayIncreaseUsableEpAnimation(oldUsableEpAmount, diff, maxEp));
			}
			//使用可能EP数が減った
			else
			{
				Register(battlePlayer.StatusPanelControl.PlayDecreaseUsableEpAnimation(oldUsableEpAmount, -diff));
			}
			Register(WaitVfx.Create(0.1f));
		}

	}
}
