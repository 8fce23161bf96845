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

		/// <summary>
		/// The move of the effect object: it starts at the start position (the side's deck holder
		/// for the moves from the deck) and, for the moving kinds, goes to the target over the
		/// time; the other kinds appear at the target.
		/// </summary>
		protected VfxBase CreateStartTweenVfx(EffectMgr.MoveType moveType, EffectMgr.TargetType targetType, Func<Vector3> startPosition, float time, bool isPlayer, IBattleCardView targetCardView = null)
		{
			var effectObject = _effectObject;
			return InstantVfx.Create(() =>
			{
				if (effectObject == null)
				{
					return;
				}
				var battleMgr = BattleManagerBase.GetIns();
				var deck = isPlayer ? battleMgr.CardHolder : battleMgr.ECardHolder;
				bool fromDeck = moveType == EffectMgr.MoveType.LINEAR_FROM_DECK || moveType == EffectMgr.MoveType.SKIP_WAIT_75_FROM_DECK;
				var start = fromDeck && deck != null ? deck.transform.position : startPosition != null ? startPosition() : Vector3.zero;
				var target = targetCardView != null && targetCardView.GameObject != null ? targetCardView.Transform.position : _getTargetPositionFunc != null ? _getTargetPositionFunc() : start;
				switch (moveType)
				{
					case EffectMgr.MoveType.LINEAR:
					case EffectMgr.MoveType.LINEAR_REF:
					case EffectMgr.MoveType.LINEAR_LOOK:
					case EffectMgr.MoveType.LINEAR_WAIT_75:
					case EffectMgr.MoveType.LINEAR_FROM_DECK:
					case EffectMgr.MoveType.PARABOLA:
					case EffectMgr.MoveType.HOMING:
					case EffectMgr.MoveType.HOMING_WAIT:
					case EffectMgr.MoveType.ARC:
						effectObject.transform.position = start;
						iTween.MoveTo(effectObject, iTween.Hash("position", target, "time", time, "easetype", iTween.EaseType.linear));
						break;
					case EffectMgr.MoveType.REVERSE:
					case EffectMgr.MoveType.REVERSE_CLASS:
						effectObject.transform.position = target;
						iTween.MoveTo(effectObject, iTween.Hash("position", start, "time", time, "easetype", iTween.EaseType.linear));
						break;
					case EffectMgr.MoveType.SKIP_TO_DECK:
						effectObject.transform.position = deck != null ? deck.transform.position : target;
						break;
					default:
						effectObject.transform.position = target;
						break;
				}
			});
		}

		/// <summary>The step after the move: the moving kinds end at the target (the tween is stopped there).</summary>
		protected VfxBase CreateAnimationAfterVfx(EffectMgr.MoveType moveType)
		{
			var effectObject = _effectObject;
			return InstantVfx.Create(() =>
			{
				if (effectObject != null && moveType != EffectMgr.MoveType.NONE && _getTargetPositionFunc != null && moveType != EffectMgr.MoveType.REVERSE && moveType != EffectMgr.MoveType.REVERSE_CLASS)
				{
					iTween.Stop(effectObject);
					effectObject.transform.position = _getTargetPositionFunc();
				}
			});
		}
	}
}
