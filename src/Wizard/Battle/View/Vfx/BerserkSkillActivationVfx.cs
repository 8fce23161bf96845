/*
 * Plays the berserk activation effect and its sound on a card's transform, using a 0.3 s value
 * passed to the base.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class BerserkSkillActivationVfx : LoadAndPlayEffectVfx
	{
		public BerserkSkillActivationVfx (IBattleCardView cardView) : base("stt_act_berserk_1", "se_stt_act_berserk_1", cardView.Transform, 0.3f)
		{
		}
	}
}
