using System;
using Wizard.Battle.Resource;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// スキルのエフェクトビジュアルエフェクト.
	/// </summary>
	public class SkillEffectBattleVfx : EffectBattleVfxBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="effect">スキルのエフェクト</param>
		/// <param name="startPosition">開始位置を取得する関数</param>
		/// <param name="resourceMgr">リソースマネージャー</param>
		/// <param name="getTargetPositionFunc">目標位置を取得する関数</param>
		/// <param name="delay">再生までの遅延時間</param>
		/// <param name="isPlayer">プレイヤーか</param>
		/// <param name="battleCardView">カードビュー</param>
		/// <param name="moveType">移動タイプ</param>
		/// <param name="targetType">ターゲットタイプ</param>
		/// <param name="animationTime">アニメーション時間</param>
		/// <param name="targetCardView">ターゲットカードビュー　指定しない場合はnull</param>
		public SkillEffectBattleVfx(
			EffectBattle effect,
			Func<Vector3> startPosition,
			IBattleResourceMgr resourceMgr,
			Func<Vector3> getTargetPositionFunc,
			float delay,
			bool isPlayer,
			IBattleCardView battleCardView,
			EffectMgr.MoveType moveType,
			EffectMgr.TargetType targetType,
			float animationTime,
			IBattleCardView targetCardView = null) : base(effect, battleCardView, resourceMgr, getTargetPositionFunc)
		{
			// With no effect there is nothing to play, so no steps are registered and the object
			// has an empty sequence.
			if (effect == null)
			{
				return;
			}
			// The target card view is passed through only from this constructor; the other
			// constructors pass null.
			InitializeSkillEffectVfx(delay, moveType, targetType, startPosition, animationTime, isPlayer, targetCardView);
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="effect">スキルのエフェクト</param>
		/// <param name="cardView">カードビュー</param>
		/// <param name="resourceMgr">リソースマネージャー</param>
		/// <param name="startPosition">開始位置を取得する関数</param>
		/// <param name="getTargetPositionFunc">目標位置を取得する関数</param>
		/// <param name="delay">再生までの遅延時間</param>
		/// <param name="animationTime">アニメーション時間</param>
		/// <param name="moveType">移動タイプ</param>
		/// <param name="isPlayer">プレイヤーか</param>
		/// <param name="color">パーティクルの色(clearの場合は変更しない)</param>
		public SkillEffectBattleVfx(
			EffectBattle effect,
			IBattleCardView cardView,
			IBattleResourceMgr resourceMgr,
			Func<Vector3> startPosition,
			Func<Vector3> getTargetPositionFunc,
			float delay,
			float animationTime,
			EffectMgr.MoveType moveType,
			bool isPlayer,
			Color color) : base(effect, cardView, resourceMgr, getTargetPositionFunc)
		{
			if (effect == null)
			{
				return;
			}
			// This constructor never aims at a target, so the target type is fixed to NONE.
			var targetType = EffectMgr.TargetType.NONE;
			InitializeSkillEffectVfx(delay, moveType, targetType, startPosition, animationTime, isPlayer, null);
			// Color.clear means "keep the prefab's own colours"; any other value tints every
			// particle system of the effect object.
			if (!color.Equals(Color.clear))
			{
				// This runs after the steps are registered but before any of them play, so the
				// tint is in place from the first frame.
				_effectObject.ChangeParticleSystemColor(color);
			}
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="effect">スキルのエフェクト</param>
		/// <param name="cardView">カードビュー</param>
		/// <param name="resourceMgr">リソースマネージャー</param>
		/// <param name="startPosition">開始位置を取得する関数</param>
		/// <param name="getTargetPositionFunc">目標位置を取得する関数</param>
		/// <param name="delay">再生までの遅延時間</param>
		/// <param name="animationTime">アニメーション時間</param>
		/// <param name="moveType">移動タイプ</param>
		/// <param name="targetType">ターゲットタイプ</param>
		/// <param name="isPlayer">プレイヤーか</param>
		public SkillEffectBattleVfx(
			EffectBattle effect,
			IBattleCardView cardView,
			IBattleResourceMgr resourceMgr,
			Func<Vector3> startPosition,
			Func<Vector3> getTargetPositionFunc,
			float delay,
			float animationTime,
			EffectMgr.MoveType moveType,
			EffectMgr.TargetType targetType,
			bool isPlayer) : base(effect, cardView, resourceMgr, getTargetPositionFunc)
		{
			// This constructor has no null check of its own, so it relies on the effect being
			// present.
			InitializeSkillEffectVfx(delay, moveType, targetType, startPosition, animationTime, isPlayer, null);
		}

		/// <summary>
		/// スキルエフェクトビジュアルエフェクトを初期化処理
		/// </summary>
		/// <param name="delay">再生までの遅延時間</param>
		/// <param name="moveType">移動タイプ</param>
		/// <param name="targetType">ターゲットタイプ</param>
		/// <param name="startPosition">開始位置を取得する関数</param>
		/// <param name="animationTime">アニメーション時間</param>
		/// <param name="isPlayer">プレイヤーか</param>
		/// <param name="targetCardView">ターゲットカードビュー　指定しない場合はnull</param>
		private void InitializeSkillEffectVfx(float delay, EffectMgr.MoveType moveType,
			EffectMgr.TargetType targetType, Func<Vector3> startPosition, float animationTime,
			bool isPlayer, IBattleCardView targetCardView = null)
		{
			// The order is: delay, then play and move together, then wait out the move time, then
			// the move type's after-step. Reordering would start the after-step before the move
			// has finished.
			Register(WaitVfx.Create(delay));
			// Playing and tweening run in parallel so the effect appears at its start point and
			// moves at the same time.
			Register(ParallelVfxPlayer.Create(
				CreatePlayVfx(),
				CreateStartTweenVfx(moveType, targetType, startPosition, animationTime, isPlayer, targetCardView)));
			// The wait equals the tween time, so the following step starts only after the move
			// ends.
			Register(WaitVfx.Create(animationTime));
			Register(CreateAnimationAfterVfx(moveType));
		}
	}
}
