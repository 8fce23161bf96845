/*
 * Plays the awakening activation effect and its sound on a card's transform, using a 0.2 s value
 * passed to the base.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class AwakeSkillActivationVfx : LoadAndPlayEffectVfx
	{
		public const float WAIT_TIME = 0.2f;

		public AwakeSkillActivationVfx (IBattleCardView cardView) : base("stt_act_awake_1", "se_stt_act_awake_1", cardView.Transform, 0.2f)
		{
		}
	}
}
