/*
 * Shows a hand card's cost in two labels: the normal cost label on the card template and a cost
 * label in the hand parameters, each animated by its own refresh helper. OnEnter greys out and
 * shows the hand cost icon, and OnExit hides it and stops that label's animation. UpdateCost
 * decides whether to queue the cost-switch effect by comparing against the template label's
 * pending value before overwriting it.
 */
using Spine;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
	/// <summary>
	/// 固定使用を含んだ手札コストビュー
	/// </summary>
	public class HandCostViewFixedUse : HandCostViewBase
	{
		/// <summary> スキルアイコンの色(濃い灰色) </summary>
		private static readonly Color ICON_COL_GRAY = new Color(130 / 255f, 130 / 255f, 130 / 255f);

		/// <summary> 前で表示されているコスト </summary>
		protected RefreshCardParamBase _refreshCostCard;

		/// <summary> 前でパラメータされているコスト </summary>
		protected RefreshCardParamBase _refreshCostHandParam;

		/// <summary> コンストラクタ </summary>
		/// <param name="view">バトルカードView</param>
		public HandCostViewFixedUse(
			IBattleCardView view,
			System.Func<int, bool> funcIsFixedUseEnable,
			System.Func<bool> funcIsInHandNoDraw, System.Func<bool> getIsInPlayQueue)
			: base(view, funcIsFixedUseEnable, funcIsInHandNoDraw, getIsInPlayQueue)
		{
			_refreshCostCard = new RefreshCardParamScale(
				() => _view.CardTemplate.NormalCostLabelTemp, -1, false,
				false
			);
			_refreshCostHandParam = new RefreshCardParamScale(
				() => _view.HandParam._costLabel, -1, false,
				false
			);
		}

		/// <summary> 列挙時の処理 </summary>
		public override void OnEnter()
		{
			_view.HandParam._costSprite.color = ICON_COL_GRAY;
			_view.HandParam._costLabel.color = ICON_COL_GRAY;
			_view.HandParam._costIcon.SetActive(true);
		}

		/// <summary> 在庫とコスト表示の更新処理 </summary>
		public override void OnExit()
		{
			_view.HandParam._costIcon.SetActive(false);
			_refreshCostHandParam.InitAnim();
		}

		/// <summary> コスト表示更新処理(固定使用有り) </summary>
		public override void UpdateCost(int cost, int fixedUseCost, bool isGenerateInHand, bool playEffect = true, bool isOnlyFixedUseCost = false)
		{
			// The effect check reads the previous fixed-use flag and the template's last value, so
			// it must run before both are overwritten below. Example: the flag stays true and the
			// cost goes from 5 to 3, so an effect is queued; if the flag stays false, no effect is
			// queued whatever the cost.
			bool isFixedUseEnable = _funcIsFixedUseEnable(cost);

			// 表示コストが変更された時だけ実行
			if( playEffect &&
				IsCreateEffect( isFixedUseEnable , cost , _refreshCostCard.GetNewParam() ) ) {
				CreateCostSwitchEffect( isGenerateInHand );
			}

			// 固定使用の有効を更新
			_isPrevFixedUseEnable = isFixedUseEnable;

			// コスト
			int showCost = cost;
			int showFixedUseCost = fixedUseCost;

			// isOnlyFixedUseCostは復元処理だったり、確定使用の変化だけがある時処理をする
			// isOnlyFixedUseCostがfalseの時、Hand側には通常コストが表示されているので更新が必要ない
			if (!isOnlyFixedUseCost)
			{
				_refreshCostCard.SetNewParam(showCost);
				_refreshCostCard.Exec();
			}

			// The hand-side label always receives the fixed-use cost, even when isOnlyFixedUseCost
			// skips the template label.
			_refreshCostHandParam.SetNewParam(showFixedUseCost);
			_refreshCostHandParam.Exec();
		}

		/// <summary> 変身出来るカード用のコスト表示処理(UpdateCostWithoutFixedUseと同じ) </summary>
		public override void UpdateCostWithoutFixedUse(int cost)
		{
			// 固定使用の有効を更新
			_isPrevFixedUseEnable = false;

			// コスト
			int showCost = cost;

			// Only the template label changes here; the hand-side label keeps the fixed-use cost
			// it last showed.
			_refreshCostCard.SetNewParam(showCost);
			_refreshCostCard.Exec();
		}

		/// <summary> コストのアニメーションを破棄する </summary>
		public override void InitAnim()
		{
			_refreshCostCard.InitAnim();
			_refreshCostHandParam.InitAnim();
		}
	}
}
