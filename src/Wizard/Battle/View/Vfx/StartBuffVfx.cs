/*
 * Starts the looping buff effect on a card's wrap object when the sequence runs.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class StartBuffVfx : SequentialVfxPlayer
	{
		public StartBuffVfx (IBattleCardView targetCardView, BattleCardBase.ParameterChangeInformation parameterChangeInfo)
		{
			this.Register<InstantVfx> (InstantVfx.Create (delegate {
				GameMgr.GetIns ().GetEffectMgr ().StartBuff (EffectMgr.EffectType.STT_LOOP_UP_1, targetCardView.CardWrapObject);
			}));
		}
	}
}
