/*
 * Small instant steps for choosing an evolution, and a base class for evolution sequences. Each
 * start/stop pair turns a buff effect on and off through the shared effect manager, keyed by
 * effect type and object, so a stop must name the same object as its start. Every Play finishes at
 * once by setting IsEnd. EvolveVfxBase gives subclasses helpers that refresh attack and health
 * together, and that send a trail from the EP icon to the evolved card along a randomly bent
 * curve.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 進化選択顕示VFX
	/// </summary>
	public class StartEvolutionChoiceEffectVfx : VfxBase
	{

		private readonly GameObject _epIconObject;
		/// <summary>
		/// When true the EP glow is tinted a faint blue, otherwise orange-yellow.
		/// </summary>
		private bool _isExeption;

		public StartEvolutionChoiceEffectVfx(GameObject epIconObject, bool isExeption )
		{
			_epIconObject = epIconObject;
			this._isExeption = isExeption;
		}

		public override void Play()
		{
			// GetGameObjIns returns the spawned object so that its particle colour can be changed
			// below.
			GameObject epEffect = GameMgr.GetIns().GetEffectMgr().StartBuff(
				EffectMgr.EffectType.CMN_UI_EP_2,
				_epIconObject
			).GetGameObjIns();
			 

			if (_isExeption)
			{
				//エフェクト発光を微弱な青色にする
				epEffect.ChangeParticleSystemColor(new Color(0, 0.2f, 0.4f));
			}
			else
			{
				epEffect.ChangeParticleSystemColor(new Color(1, 0.8f, 0.2f));
			}

			IsEnd = true;
		}
	}



	/// <summary>
	///  進化選択終了VFX
	/// </summary>
	public class StopEvolutionChoiceEffectVfx : VfxBase
	{
		private readonly GameObject _epIconObject;

		public StopEvolutionChoiceEffectVfx(GameObject epIconObject )
		{
			_epIconObject = epIconObject;
		}

		public override void Play()
		{
			// Must receive the same object that was passed to the matching start step.
			GameMgr.GetIns().GetEffectMgr().StopBuff(
				 EffectMgr.EffectType.CMN_UI_EP_2,
				 _epIconObject
			);
			IsEnd = true;
		}
	}




	/// <summary>
	/// 進化選択確定対象顕示VFX
	/// </summary>
	public class StartEvolutionTargetFocusVfx : VfxBase
	{
		private GameObject _gameObject;

		public StartEvolutionTargetFocusVfx(GameObject gameObject)
		{
			_gameObject = gameObject;
		}

		public override void Play()
		{
			// The arrow-select sound plays together with the highlight.
			GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_CARD_TARGET_2, _gameObject);
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ARROW_SELECT);
			IsEnd = true;
		}
	}



	/// <summary>
	/// 進化選択確定対象終了VFX
	/// </summary>
	public class StopEvolutionTargetFocasVfx : VfxBase
	{
		private GameObject _gameObject;

		public StopEvolutionTargetFocasVfx(GameObject gameObject)
		{
			_gameObject = gameObject;
		}

		public override void Play()
		{
			GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.CMN_CARD_TARGET_2, _gameObject);
			IsEnd = true;
		}
	}

	/// <summary>
	/// 進化に関しての演出を管理するVFXのクラス
	/// </summary>
	public abstract class EvolveVfxBase : SequentialVfxPlayer
	{
		public EvolveVfxBase() : base()
		{
		}

		/// <summary>
		/// 進化後の攻撃力と体力を更新するVFXを作成する
		/// </summary>
		/// <param name="evolvedCard">進化カード</param>
		protected VfxBase RefreshAttackAndHealthAfterEvolve(BattleCardBase evolvedCard)
		{
			// The attack and health refreshes run in parallel, so both values change together.
			return ParallelVfxPlayer.Create(//HP、ATK更新再生
					new RefreshAttackVfx(evolvedCard.BattleCardView, evolvedCard.Atk, evolvedCard.BaseAtk, true),
					new RefreshHealthVfx(evolvedCard.BattleCardView, evolvedCard.Life, evolvedCard.MaxLife, evolvedCard.BaseMaxLife));
		}

		/// <summary>
		/// 進化時のエフェクト処理
		/// </summary>
		/// <param name="evolvedCard">進化カードのオブジェクト</param>
		/// <param name="isNotConsumeEp">EP消費の有無</param>
		protected VfxBase CreateEvolveTrailEffect(BattleCardBase evolvedCard, bool isNotConsumeEp)
		{
			return SequentialVfxPlayer.Create(
				InstantVfx.Create(() =>
				{
					//エフェクトの開始
					Color color;
					// Either the caller's flag or the player's check on the card selects the skill
					// colour.
					if (isNotConsumeEp || evolvedCard.SelfBattlePlayer.CheckNotConsumeEpCard(evolvedCard))
					{
						color = Global.EVOLVE_TRAIL_COLOR_SKILL;
					}
					else {
						color = Global.EVOLVE_TRAIL_COLOR_NORMAL;
					}

					var startPosition = GetEpPanelPosition(evolvedCard);
					// A random angle in degrees, from 0 up to 360.
					var theta = UnityEngine.Random.value * 360f;
					var effect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_SET_4, startPosition).GetGameObjIns();
					//エフェクトの色を変更
					effect.ChangeParticleSystemColor(color);
					// The midpoint lies on a unit circle around the world origin; for example,
					// theta 90 gives (0, 1, 0), so the curve bends in a random direction.
					var middlePoint = Vector3.zero + new Vector3(Mathf.Cos(theta / 180f * Mathf.PI), Mathf.Sin(theta / 180f * Mathf.PI), 0);
					// A quadratic Bézier from the spawned effect to the card, pulled toward the
					// midpoint.
					var path = MotionUtils.GetBezierQuad(
						effect.transform.position,
						middlePoint,
						evolvedCard.BattleCardView.Transform.position,
						10
					);
					//Se進化エフェクト
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BATTLE_EVOLVE);
					// The 0.4 s move is shorter than the 0.5 s wait that follows, so the trail
					// arrives before the sequence moves on.
					iTween.MoveTo(effect, iTween.Hash(
						"path", path,
						"time", 0.4f,
						"easetype", iTween.EaseType.easeInQuad
					));
				}),
				WaitVfx.Create(0.5f)
			);
		}

		/// <summary>
		/// EPパネルの位置を取得するメソッド
		/// </summary>
		/// <param name="evolvedCard">進化カード</param>
		protected Vector3 GetEpPanelPosition(BattleCardBase evolvedCard)
		{
			return evolvedCard.SelfBattlePlayer.BattleView.EpIcon.transform.position;
		}
	}
}
