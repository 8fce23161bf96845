/*
 * Drops an attacking card's view after an attack. It leaves the card slightly raised while attacks
 * remain, and lowers it fully otherwise.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class AttackFloatDownVfx : SequentialVfxPlayer
	{
		public AttackFloatDownVfx (IBattleCardView targetCardView, int numberOfAttacksLeft, bool isTargetDead)
		{
			if (BattleManagerBase.GetIns ().IsRecovery) {
				return;
			}
			// Stays lifted at z -0.29 only when the attacker can still attack and the target
			// survived; in every other case it returns to z 0.
			if (numberOfAttacksLeft > 0 && !isTargetDead) {
				this.Register<InstantVfx> (InstantVfx.Create (delegate {
					iTween.MoveTo (targetCardView.GameObject, iTween.Hash (new object[]
					{
						"z",
						-0.29f,
						"time",
						0.5f,
						"easetype",
						iTween.EaseType.easeInOutExpo
					}));
				}));
			} else {
				this.Register<InstantVfx> (InstantVfx.Create (delegate {
					iTween.MoveTo (targetCardView.GameObject, iTween.Hash (new object[]
					{
						"z",
						0f,
						"time",
						0.5f,
						"easetype",
						iTween.EaseType.easeInOutExpo
					}));
				}));
			}
			// The wait matches the 0.5 s tween so the sequence ends when the card settles.
			this.Register<WaitVfx> (WaitVfx.Create (0.5f));
		}
	}
}
