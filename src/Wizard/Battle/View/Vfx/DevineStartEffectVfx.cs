/*
 * Defines four one-shot Vfx that start or stop a looping protection buff through the EffectMgr.
 * One pair works on a card view's wrap object with STT_LOOP_PROTECTION_1, and the other works on a
 * given GameObject with STT_LOOP_PROTECTION_2. Each Play sets IsEnd at once, so these Vfx take no
 * playback time.
 */
using UnityEngine;
using Wizard.Battle;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	///  神撃演出用
	/// </summary>
	public class DevineStartVfx : VfxBase
	{
		/// <summary>
		/// Set in the constructor. Play reads CardWrapObject from it, so it needs a non-null view.
		/// </summary>
		private IBattleCardView cardView = null;

		public DevineStartVfx(IBattleCardView cardView)
		{
			this.cardView = cardView;
		}
		public override void Play()
		{
			// The buff is started on the wrap object, and the stop Vfx must name the same object
			// and type to end it.
			GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_1, this.cardView.CardWrapObject);
			IsEnd = true;
		}
	}

	/// <summary>
	/// 神撃演出用ストップ
	/// </summary>
	public class DevineStopVfx : VfxBase
	{
		private IBattleCardView cardView = null;

		public DevineStopVfx(IBattleCardView cardView)
		{
			this.cardView = cardView;
		}
		public override void Play()
		{
			// Uses the same type and the same wrap object as DevineStartVfx, which ends the loop
			// that Vfx started.
			GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_1, this.cardView.CardWrapObject);
			IsEnd = true;
		}
	}


	/// <summary>
	///  クラスシールド演出用
	/// </summary>
	public class ClassShieldStartVfx : VfxBase
	{
		private readonly GameObject m_cardMesh;

		// コンストラクタ
		public ClassShieldStartVfx(GameObject cardMesh)
		{
			m_cardMesh = cardMesh;
		}

		public override void Play()
		{
			// STT_LOOP_PROTECTION_2 is attached directly to the GameObject given to the
			// constructor.
			GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_2, m_cardMesh);
			IsEnd = true;
		}
	}

	/// <summary>
	/// クラスシールド演出用ストップ
	/// </summary>
	public class ClassShieldStopVfx : VfxBase
	{
		private readonly GameObject m_cardMesh;

		// コンストラクタ
		public ClassShieldStopVfx(GameObject cardMesh)
		{
			m_cardMesh = cardMesh;
		}
		public override void Play()
		{
			// Stops the same buff type on the object that ClassShieldStartVfx was given.
			GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_2, m_cardMesh);
			IsEnd = true;
		}
	}
}
