/*
 * Builds the effect shown when a card is summoned from its own deck. When an effect is given, it
 * plays the effect while moving it in a straight line from the deck toward the target position,
 * then waits a fixed time. With a null effect, nothing is registered.
 */
using System;
using Wizard.Battle.Resource;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// デッキ召喚のエフェクトビジュアルエフェクト
	/// </summary>
	public class DeckSelfSummonEffectBattleVfx : EffectBattleVfxBase
	{
		/// <summary>
		/// Used both as the tween duration and as the wait after it, so the sequence holds for 0.5
		/// s after the movement starts.
		/// </summary>
		private const float SUMMON_TIME = 0.5f;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="effect">エフェクト</param>
		/// <param name="cardView">カードビュー</param>
		/// <param name="resourceMgr">リソースマネージャー</param>
		/// <param name="getTargetPositionFunc">目標位置を取得する関数</param>
		public DeckSelfSummonEffectBattleVfx(EffectBattle effect, IBattleCardView cardView, IBattleResourceMgr resourceMgr, Func<Vector3> getTargetPositionFunc) : base(effect, cardView, resourceMgr, getTargetPositionFunc)
		{
			// The base constructor has already run here; returning only skips registering the play
			// and wait steps.
			if (effect == null)
			{
				return;
			}

			//デッキから召喚エフェクト
			Register(ParallelVfxPlayer.Create(
				CreatePlayVfx(),
				CreateStartTweenVfx(EffectMgr.MoveType.LINEAR_FROM_DECK, EffectMgr.TargetType.NONE, getTargetPositionFunc,
					SUMMON_TIME, cardView.CardInfo.IsPlayer)));
			Register(WaitVfx.Create(SUMMON_TIME));
		}
	}
}
