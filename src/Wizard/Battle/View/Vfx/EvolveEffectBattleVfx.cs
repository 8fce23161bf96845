/*
 * Plays an evolution effect: it moves the effect object to the target position, plays it, then
 * waits for the card's evolve time. A null effect registers nothing.
 */
using System;
using Wizard.Battle.Resource;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 進化のエフェクトビジュアルエフェクト
	/// </summary>
	public class EvolveEffectBattleVfx : EffectBattleVfxBase
	{
		public EvolveEffectBattleVfx(EffectBattle effect, IBattleCardView cardView, IBattleResourceMgr resourceMgr, Func<Vector3> getTargetPositionFunc) : base (effect, cardView, resourceMgr, getTargetPositionFunc)
		{
			if (effect == null)
			{
				return;
			}
		
			Register(InstantVfx.Create(() =>
				{
					// The position is asked for when this step runs, so it follows where the card
					// is at that moment.
					_effectObject.transform.position = _getTargetPositionFunc();
				})
				);
			Register(CreatePlayVfx());
			Register(WaitVfx.Create(cardView.CardInfo.BaseParameter.EvolTime));
		}
		
	}
}
