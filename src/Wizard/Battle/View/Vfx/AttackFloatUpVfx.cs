/*
 * Lifts a card view a small step in z with a short tween, then waits so the sequence outlasts it.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class AttackFloatUpVfx : SequentialVfxPlayer
	{
		public AttackFloatUpVfx (IBattleCardView targetCardView)
		{
			if (BattleManagerBase.GetIns ().IsRecovery) {
				return;
			}
			this.Register<InstantVfx> (InstantVfx.Create (delegate {
				iTween.MoveTo (targetCardView.GameObject, iTween.Hash (new object[]
				{
					"z",
					-0.0390625f,
					"time",
					0.04f,
					"easetype",
					iTween.EaseType.easeInOutExpo
				}));
			}));
			// The 0.06 s wait is slightly longer than the 0.04 s tween.
			this.Register<WaitVfx> (WaitVfx.Create (0.06f));
		}
	}
}
