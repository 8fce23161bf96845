using System;
using Wizard.Battle.Resource;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The attack effect: after the delay it shows at the attacker and flies to the target (whose
	/// position is read when it starts) over the attack time, then ends at the target.
	/// </summary>
	public class AttackEffectBattleVfx : EffectBattleVfxBase
	{
		public AttackEffectBattleVfx(EffectBattle effect, IBattleCardView cardView, Vector3 startPosition, IBattleResourceMgr resourceMgr,
			Func<Vector3> getTargetPositionFunc, EffectMgr.MoveType moveType, float delay, float attackTime, bool isPlayer)
			: base(effect, cardView, resourceMgr, getTargetPositionFunc)
		{
			if (effect == null)
			{
				return;
			}
			Register(WaitVfx.Create(delay));
			Register(ParallelVfxPlayer.Create(
				CreatePlayVfx(),
				CreateStartTweenVfx(moveType, EffectMgr.TargetType.NONE, () => startPosition, attackTime, isPlayer)));
			Register(WaitVfx.Create(attackTime));
			Register(CreateAnimationAfterVfx(moveType));
		}
	}
}
