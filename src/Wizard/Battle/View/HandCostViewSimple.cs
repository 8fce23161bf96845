/*
 * Hand cost view with a single label: every cost update goes to the card template's normal cost
 * label through one refresh helper, and OnEnter and OnExit do nothing. The fixed-use cost argument
 * is ignored, but the fixed-use flag is still tracked to decide when to queue the cost-switch
 * effect.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
	/// <summary>
	/// 手札のコストビューのベーシック
	/// </summary>
	public class HandCostViewSimple : HandCostViewBase
	{
		/// <summary> 前で表示されているコスト </summary>
		protected RefreshCardParamBase _refreshCost;

		/// <summary> コンストラクタ </summary>
		/// <param name="view">バトルカードView</param>
		public HandCostViewSimple( IBattleCardView view ,
			System.Func<int , bool> funcIsFixedUseEnable ,
			System.Func<bool> funcIsInHandNoDraw, System.Func<bool> getIsInPlayQueue)
			: base( view , funcIsFixedUseEnable , funcIsInHandNoDraw, getIsInPlayQueue )
		{
			// The getter returns null when the view has no card template yet, instead of
			// dereferencing it.
			_refreshCost = new RefreshCardParamScale(
				() => { if(_view.CardTemplate != null) return _view.CardTemplate.NormalCostLabelTemp; return null; } , -1 , false ,
				false );
		}

		/// <summary> 列挙時の処理 </summary>
		public override void OnEnter()
		{
		}

		/// <summary> 在庫とコスト表示の更新処理 </summary>
		public override void OnExit()
		{
		}

		/// <summary> コスト表示更新処理 </summary>
		public override void UpdateCost( int cost , int fixedUseCost ,
			bool isGenerateInHand = true , bool playEffect = true , bool isOnlyFixedUseCost = false )
		{
			// Compared with the helper's last set value before SetNewParam replaces it; with
			// playEffect false no effect is queued, but the flag is still recorded.
			bool isFixedUseEnable = _funcIsFixedUseEnable( cost );

			// コストスイッチ演出作成
			// 表示コストが変更された時だけ実行
			if( playEffect &&
			    IsCreateEffect( isFixedUseEnable , cost , _refreshCost.GetNewParam() ) ) {
				CreateCostSwitchEffect( isGenerateInHand );
			}

			// 固定使用の有効を更新
			_isPrevFixedUseEnable = isFixedUseEnable;

			// コスト
			int showCost = cost;

			_refreshCost.SetNewParam( showCost );
			_refreshCost.Exec();
		}

		/// <summary> 通常コストの更新し確定使用コストを打ち消してコストを更新（変身出来るカード用） </summary>
		public override void UpdateCostWithoutFixedUse(int cost)
		{
			// 固定使用の有効を更新
			_isPrevFixedUseEnable = false;

			_refreshCost.SetNewParam( cost );
			_refreshCost.Exec();
		}

		/// <summary> コストのアニメーションを破棄する </summary>
		public override void InitAnim()
		{
			_refreshCost.InitAnim();
		}
	}
}
