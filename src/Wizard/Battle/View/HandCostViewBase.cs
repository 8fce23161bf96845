using System;
using UnityEngine;
using Wizard.Battle.Manager;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
	/// <summary>
	/// 手札コストビューの基底インターフェース
	/// </summary>
	public abstract class HandCostViewBase : IHandCostView
	{
		/// <summary> 固定使用条件を判定するFunction </summary>
		protected Func<int, bool> _funcIsFixedUseEnable;
		/// <summary> 行使可能カードかどうかを判定するFunction </summary>
		protected Func<bool> _funcIsActionCard;
		/// <summary> プレイキュースタックに入っているかどうかを判定するFunction </summary>
		protected Func<bool> _getIsInPlayQueue;
		protected IBattleCardView _view;
		/// <summary> 固定使用のコストが有効であったかどうかのフラグ </summary>
		protected bool _isPrevFixedUseEnable;

		/// <summary> 列挙時の処理 </summary>
		public abstract void OnEnter();
		/// <summary> 在庫とコスト表示の更新処理 </summary>
		public abstract void OnExit();
		/// <summary> コスト表示更新処理 </summary>
		public abstract void UpdateCost( int cost, int fixedUseCos, bool isGenerateInHand, bool playEffect, bool isOnlyFixedUseCost );
		/// <summary> 通常コストの更新し確定使用コストを打ち消してコストを更新（変身出来るカード用） </summary>
		public abstract void UpdateCostWithoutFixedUse(int cost);
		/// <summary> コストのアニメーションを破棄する </summary>
		public abstract void InitAnim();

		/// <summary> コンストラクタ </summary>
		/// <param name="view">バトルカードView</param>
		public HandCostViewBase(IBattleCardView view, Func<int, bool> funcIsFixedUseEnable, Func<bool> funcIsInHandNoDraw, Func<bool> getIsInPlayQueue)
		{
			_view = view;
			_funcIsFixedUseEnable = funcIsFixedUseEnable;
			// The "in hand, no draw" function is stored as the action-card check used by
			// CreateCostSwitchEffect.
			_funcIsActionCard = funcIsInHandNoDraw;
			_getIsInPlayQueue = getIsInPlayQueue;
		}

		/// <summary> コストスイッチエフェクト作成 </summary>
		/// <param name="isGenerateInHand">カード複製で生成されたビューかどうか</param>
		protected void CreateCostSwitchEffect( bool isGenerateInHand )
		{
			// 行使可能カードでなければ実行しない
			if( !_funcIsActionCard() ) {
				// Non-action cards never get the cost switch effect, whatever the cost change.
				return;
			}

			// The functions themselves are passed, not their current results, so the vfx can
			// evaluate them again when it runs.
			ImmediateVfxMgr.GetInstance().Register( new CostSwitchVfx( _view , _funcIsActionCard , _getIsInPlayQueue , isGenerateInHand ) );
		}

		/// <summary> コスト変更エフェクトが作られるか判定 </summary>
		/// <param name="isFixedUseEnable">確定使用条件が満たされているか</param>
		/// <param name="cost">手札コスト表示に入っているコスト</param>
		/// <param name="prevCost">前回の更新以降に手札コスト表示に入っていたコスト</param>
		/// <returns>コスト変更エフェクトが作られるか判定</returns>
		protected bool IsCreateEffect(bool isFixedUseEnable, int cost, int prevCost)
		{
			// An effect is created when fixed use is enabled and the cost changed, or when the
			// enabled state flipped. For example, enabled both times with 3 to 2 gives an effect,
			// enabled both times at 3 gives none, and disabled both times with 3 to 2 gives none.
			return (isFixedUseEnable && (cost != prevCost))
				|| !(_isPrevFixedUseEnable == isFixedUseEnable);
		}
	}
}
