/*
 * Runs a play action once, then tracks the effect it produced until the effect can be destroyed.
 * Play calls the action, records the start time and sets IsEnd at once, so a sequence moves on
 * without waiting. The owner calls UpdateEffect repeatedly, and RemoveCheck destroys the effect
 * through the resource manager once its animation and child particle systems have stopped, or
 * after 10 seconds. With no effect, IsEffectEnd becomes true on the first check after Play.
 */
using System;
using Wizard.Battle.Resource;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// エフェクトの再生と削除を管理するクラス
	/// </summary>
	public class EffectVfx : VfxBase, IEffectVfx
	{
		private readonly Action m_action;
		private readonly EffectBattle m_effect;
		private float effectStartTime = 0;
		private readonly IBattleResourceMgr m_resourceMgr;

		/// <summary>
		/// True once the effect has been destroyed, or once Play has run when there was no effect
		/// to wait for.
		/// </summary>
		public virtual bool IsEffectEnd { get; protected set; }

		/// <summary>
		/// 最大エフェクト時間
		/// </summary>
		private const float maxEffectLength = 10;

		public EffectVfx(Action action, EffectBattle effect, IBattleResourceMgr resourceMgr)
		{
			m_effect = effect;
			m_action = action;
			m_resourceMgr = resourceMgr;
		}

		public override void Play()
		{
			//再生処理
			m_action();
			//エフェクトの開始時間を取得
			effectStartTime = UnityEngine.Time.time;
			//再生終了のしるし
			IsEnd = true;
		}

		/// <summary>
		/// エフェクトの更新
		/// </summary>
		public void UpdateEffect()
		{
			RemoveCheck();
		}
		/// <summary>
		/// エフェクトが終わったか確認して結果によって削除する
		/// </summary>
		public void RemoveCheck()
		{
			//エフェクトがnullじゃないか　再生が終わったか
			if (IsEnd && m_effect != null)
			{
				// エフェクトの再生が終わったか
				if (PlayConfirmation(m_effect))
				{
					DestroyEffect();
				}
			}
			//　エフェクトがない場合
			else if(IsEnd && !IsEffectEnd)
			{
				IsEffectEnd = true;
			}
		}

		public void DestroyEffect()
		{
			//リソースマネージャーから削除
			m_resourceMgr.DestroyEffectBattleInstance(m_effect);
			IsEffectEnd = true;
		}

		/// <summary>
		/// 再生時間が足りてるかとパーティクルシステムの再生が終わったか確認する
		/// </summary>
		/// <param name="effect">エフェクト</param>
		/// <returns>trueだったら削除するエフェクト</returns>
		private bool PlayConfirmation(EffectBattle effect)
		{
			//エフェクト開始して10秒経ったら
			if (UnityEngine.Time.time - effectStartTime > maxEffectLength)
			{
				return true;
			}

			//アニメーションが再生中なら待つ
			if (effect.AnimationObj != null)
			{
				if (effect.AnimationObj.isPlaying)
				{
					return false;
				}

				//再生が終わったアニメーションを非表示にする
				effect.AnimationObj.gameObject.SetActive(false);
			}

			//子のエフェクトオブジェクトから今動いてるか確認。
			foreach (Transform trans in effect.transform)
			{
				var particle = trans.GetComponent<ParticleSystem>();
				if (particle != null)
				{
					if (particle.IsAlive())
					{
						return false;
					}
				}
			}
			// Reached only when no animation is playing and no direct child particle system is
			// alive.
			return true;
		}
	}
}
