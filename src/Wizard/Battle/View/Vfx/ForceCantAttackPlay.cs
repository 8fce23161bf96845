/*
 * Starts the looping hold effect on a card's wrap object and finishes at once.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class ForceCantAttackPlay : VfxBase
	{
		private IBattleCardView cardView;

		public ForceCantAttackPlay (IBattleCardView cardView)
		{
			this.cardView = cardView;
		}

		public override void Play ()
		{
			GameMgr.GetIns ().GetEffectMgr ().StartBuff (EffectMgr.EffectType.STT_LOOP_HOLD_4, this.cardView.CardWrapObject);
			base.IsEnd = true;
		}
	}
}
