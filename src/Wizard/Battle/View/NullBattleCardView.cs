/*
 * A card view with no visuals: its GameObject is the object VirtualCardDummyGameObject gives. Each
 * override shown either does nothing or returns the NullVfx instance. Callers can treat it like
 * any other BattleCardView while loading, icons, frame effects, voice and labels are skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
	/// <summary>
	/// 見た目を持たないバトルカードのビュー(NullObject)
	/// 共有のダミーオブジェクトを GameObject とし、リソースのロードも表示の更新も行わない
	/// </summary>
	public class NullBattleCardView : BattleCardView
	{
		/// <summary>
		/// 共有のダミーオブジェクト (IsNullView が true になる)
		/// </summary>
		public override GameObject GameObject
		{
			// This is read on each access rather than stored, so the getter makes no object for
			// this card.
			get { return VirtualCardDummyGameObject.GetInstance(); }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="buildInfo">カード生成情報.</param>
		public NullBattleCardView( BuildInfo buildInfo ) : base( buildInfo )
		{
		}

		/// <summary>ロードするものはない</summary>
		public override VfxBase LoadResource()
		{
			// Returns NullVfx's instance as the load result, as the other resource methods below
			// do.
			return NullVfx.GetInstance();
		}

		/// <summary>ロードしていないので解放するものもない</summary>
		public override VfxBase UnloadResource()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>ロードするリソースはない</summary>
		public override VfxBase GetResourcePathes( List<BattleManagerBase.ResourceInfo> resourceInfos )
		{
			// The list is left as passed, with no paths added.
			return NullVfx.GetInstance();
		}

		/// <summary>変身先のリソースもない</summary>
		public override VfxBase LoadChoiceTransformCardsResources( BattleCardBase card )
		{
			return NullVfx.GetInstance();
		}

		/// <summary>変身先のリソースもない</summary>
		public override VfxBase GetChoiceTransformCardsResourcePathes( BattleCardBase card, List<BattleManagerBase.ResourceInfo> resourceInfos, bool isRecoveryFinish = false )
		{
			// resourceInfos is left untouched whatever isRecoveryFinish is.
			return NullVfx.GetInstance();
		}

		/// <summary>ダミーオブジェクトにはアイコンを付けない</summary>
		public override void SetupIconAnimations( BattleCardBase card, SkillCollectionBase skills )
		{
		}

		/// <summary>暗転させる見た目がない</summary>
		public override void UpdateMovability()
		{
		}

		/// <summary>エフェクトがない</summary>
		public override void HideCanPlayEffect()
		{
		}

		/// <summary>フレームエフェクトがない</summary>
		public override void ShowInHandFrameEffect( bool enable )
		{
		}

		/// <summary>フレームエフェクトがない</summary>
		public override void ShowInHandFrameEffect( bool enable, HandCardFrameEffectType type )
		{
		}

		/// <summary>フレームエフェクトがない</summary>
		public override void ShowFusionMetamorphoseFrameEffect( bool enable )
		{
		}

		/// <summary>ボイスを鳴らすオブジェクトを作らない</summary>
		protected override void SetupVoiceObject()
		{
		}

		/// <summary>表示するラベルがない</summary>
		public override void UpdateParameterView( int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false, bool useNormalCost = false )
		{
		}

		/// <summary>表示するラベルがない</summary>
		public override void UpdateOffence( int offence )
		{
		}

		/// <summary>表示するラベルがない</summary>
		public override void UpdateLife( int life )
		{
		}

		/// <summary>表示するラベルがない</summary>
		public override void UpdateCost( List<int> costList, bool isGenerateInHand, bool playEffect, bool isForceUpdate, bool isOnlyFixedUseCost )
		{
		}

		/// <summary>表示するラベルがない</summary>
		public override void SetNormalLabelEnable( bool isEnable )
		{
		}
	}
}
