/*
 * Stops the looping hold effect on a card's wrap object and finishes at once.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class ForceCantAttackStop : VfxBase
	{
		private IBattleCardView cardView;

		public ForceCantAttackStop (IBattleCardView cardView)
		{
			this.cardView = cardView;
		}

		public override void Play ()
		{
			GameMgr.GetIns ().GetEffectMgr ().StopBuff (EffectMgr.EffectType.STT_LOOP_HOLD_4, this.cardView.CardWrapObject);
			base.IsEnd = true;
		}
	}
}
