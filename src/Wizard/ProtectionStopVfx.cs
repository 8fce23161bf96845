/*
 * Stops the STT_LOOP_PROTECTION_1 loop on the card's wrap object, the same object
 * ProtectionStartVfx starts it on, then ends at once.
 */
using UnityEngine;
// using Wizard.Battle.Data;  (no such namespace; nothing here used it)

namespace Wizard
{
	namespace Battle
	{
		namespace View
		{
			namespace Vfx
			{
				public class ProtectionStopVfx : VfxBase
				{
					private IBattleCardView _cardView;

					public ProtectionStopVfx(IBattleCardView cardView)
					{
						this._cardView = cardView;
					}

					public override void Play()
					{
						GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_1, this._cardView.CardWrapObject);
						this.IsEnd = true;
					}
				}
			}
		}
	}
}
