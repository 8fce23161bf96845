/*
 * Builds the card effects for the opponent's class cards by passing false as the first base
 * argument.
 */
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	public class EnemyClassCardVfxCreator : ClassCardVfxCreatorBase
	{
		public EnemyClassCardVfxCreator (ClassBattleCardViewBase battleCardView, BattleCardBase card, IBattlePlayerView battleView, IBattleResourceMgr resourceMgr)
			: base(false, card, battleCardView, battleView, resourceMgr)
		{
		}

		/// <summary>
		/// Only defers to the base setup.
		/// </summary>
		protected override void SetupDamageVfxEvent (DamageVfx vfx)
		{
			base.SetupDamageVfxEvent (vfx);
		}
	}
}
