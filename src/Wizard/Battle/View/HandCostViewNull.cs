using UnityEngine;

namespace Wizard.Battle.View
{
	/// <summary>
	/// Null実装の手札コストビュー
	/// </summary>
	public class HandCostViewNull : IHandCostView
	{
		/// <summary> 列挙時の処理 </summary>
		public void OnEnter() { }
		/// <summary> 抜るときの処理 </summary>
		public void OnExit() { }
		/// <summary> 更新処理 </summary>
		public void UpdateCost( int cost, int fixedUseCost, bool isGenerateInHand, bool playEffect, bool isOnlyFixedUseCost ) { }
		/// <summary> 変身出来るカード用のコスト表示更新処理 </summary>
		public void UpdateCostWithoutFixedUse(int cost) { }
		/// <summary> コストのアニメーションを破棄する </summary>
		public void InitAnim() { }
	}
}
