/*
 * Plays a card's summon effect using timing and movement from the card's base parameters. The
 * effect plays while it tweens toward the target position with the card's summon move type and
 * time, and then the sequence waits for that same time. A null effect registers nothing.
 */
using System;
using Wizard.Battle.Resource;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 召喚のエフェクトビジュアルエフェクト.
    /// </summary>
    public class SummonEffectBattleVfx : EffectBattleVfxBase
    {

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="effect">エフェクト</param>
		/// <param name="cardView">カードビュー</param>
        /// <param name="resourceMgr">リソースマネージャー</param>
        /// <param name="getTargetPositionFunc">目標位置を取得する関数</param>
        public SummonEffectBattleVfx(EffectBattle effect, IBattleCardView cardView, IBattleResourceMgr resourceMgr, Func<Vector3> getTargetPositionFunc) : base(effect, cardView, resourceMgr, getTargetPositionFunc)
        {
			if (effect == null)
			{
				return;
			}

			// SummonTime drives both the tween and the wait; for example, 0.6 gives a 0.6 s move
			// followed by a 0.6 s wait.
			var param = cardView.CardInfo.BaseParameter;
			Register(ParallelVfxPlayer.Create(
				CreatePlayVfx(),
				CreateStartTweenVfx(param.SummonMoveType, EffectMgr.TargetType.NONE, getTargetPositionFunc,
					param.SummonTime, cardView.CardInfo.IsPlayer)));
			Register(WaitVfx.Create(param.SummonTime));
		}
    }
}
