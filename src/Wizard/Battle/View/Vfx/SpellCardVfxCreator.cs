/*
 * Builds the effects for spell cards. Picking starts the spell effect, and destruction uses the
 * action-card effect.
 */
using System;
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	public class SpellCardVfxCreator : CardVfxCreatorBase
	{
		/// <summary>
		/// Checked on each hand destruction, so the answer can change over the card's life.
		/// </summary>
		private Func<bool> isActionCard;

		public SpellCardVfxCreator (bool isPlayer, BattleCardBase card, IBattleCardView battleCardView, IBattleResourceMgr resourceMgr, Func<bool> isActionCard) : base(isPlayer, card, battleCardView, resourceMgr)
		{
			this.isActionCard = isActionCard;
		}

		public override VfxBase CreatePick ()
		{
			return new StartPlaySpellVfx (this._battleCardView, this._card);
		}

		public override VfxBase CreateDestroy (BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
		{
			return new DestroyActionCardVfx (this._battleCardView, battlePlayerBase, this._resourceMgr);
		}

		/// <summary>
		/// Action cards leave the hand with the same effect as CreateDestroy; other cards use the
		/// base hand effect.
		/// </summary>
		public override VfxBase CreateDestroyHand (BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase)
		{
			if (this.isActionCard ()) {
				return this.CreateDestroy (deathTypes, battlePlayerBase);
			}
			return base.CreateDestroyHand (deathTypes, battlePlayerBase);
		}
	}
}
