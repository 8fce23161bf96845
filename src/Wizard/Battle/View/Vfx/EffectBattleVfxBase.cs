using System;
using Wizard.Battle.Resource;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The base of a card's battle effect (evolve, summon, skill): a sequence the subclass fills
	/// with the effect's steps. The effect object is already made by the resource manager; it
	/// plays from where the target position function says.
	/// </summary>
	public class EffectBattleVfxBase : SequentialVfxPlayer
	{
		protected readonly EffectBattle _effect;
		protected readonly GameObject _effectObject;
		protected readonly IBattleCardView _cardView;
		protected readonly IBattleResourceMgr _resourceMgr;
		protected readonly Func<Vector3> _getTargetPositionFunc;

		public EffectBattleVfxBase(EffectBattle effect, IBattleCardView cardView, IBattleResourceMgr resourceMgr, Func<Vector3> getTargetPositionFunc)
		{
			_effect = effect;
			_effectObject = effect != null ? effect.gameObject : null;
			_cardView = cardView;
			_resourceMgr = resourceMgr;
			_getTargetPositionFunc = getTargetPositionFunc;
		}

		/// <summary>
		/// The step that shows and starts the effect (its animation and sound); the effect is
		/// removed by the resource manager once it has finished.
		/// </summary>
		protected VfxBase CreatePlayVfx()
		{
			var effect = _effect;
			return new EffectVfx(() =>
			{
				if (effect == null)
				{
					return;
				}
				effect.gameObject.SetActive(true);
				if (effect.AnimationObj != null)
				{
					effect.AnimationObj.Play();
				}
				if (effect.ECriAtomSource != null)
				{
					effect.ECriAtomSource.Play();
				}
			}, effect, _resourceMgr);
		}
	}
}
