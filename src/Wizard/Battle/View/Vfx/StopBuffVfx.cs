/*
 * Stops the looping buff effect on a card's wrap object when the sequence runs.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class StopBuffVfx : SequentialVfxPlayer
	{
		public StopBuffVfx (IBattleCardView targetCardView, BattleCardBase.ParameterChangeInformation parameterChangeInfo)
		{
			this.Register<InstantVfx> (InstantVfx.Create (delegate {
				GameMgr.GetIns ().GetEffectMgr ().StopBuff (EffectMgr.EffectType.STT_LOOP_UP_1, targetCardView.CardWrapObject);
			}));
		}
	}
}
