/*
 * Plays the necromance activation effect and its sound at the card's X and Y, taking Z from the
 * card wrap object rather than from the card itself.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 死霊術発動エフェクトVfx
	/// </summary>
	public class NecromanceSkillActivationVfx : LoadAndPlayEffectVfx
	{
		public NecromanceSkillActivationVfx(IBattleCardView cardView) :
			base("stt_act_necromance_1",
				 "se_stt_act_necromance_1",
				() => new Vector3(cardView.GameObject.transform.position.x, cardView.GameObject.transform.position.y, cardView.CardWrapObject.transform.position.z))
		{
		}
	}
}
