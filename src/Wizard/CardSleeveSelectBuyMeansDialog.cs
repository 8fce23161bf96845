/*
 * Sets up the buy-means dialog for a sleeve product. It passes the sale info to the base dialog,
 * places the reward views in either the special-layout parent or the grid, and sizes and
 * repositions the grid. It then lets CheckSpecialLayout override placement last.
 */
using System;
using Wizard.Scripts.Network.Data.TaskData.SleevePurchase;

namespace Wizard
{
	using System.Collections.Generic;
	using UnityEngine;

	public class CardSleeveSelectBuyMeansDialog : BaseSelectBuyMeansDialog
	{
		private const int GRID_CELL_WIDTH_BOUNDARY_COUNT = 5;
		private const int GRID_CELL_WIDTH_DEFAULT = 182;
		private const int GRID_CELL_WIDTH_5_ITEMS = 160;

		[SerializeField]
		private CardSleeveRewardView _cardSleeveRewardBase;

		[SerializeField]
		private UIGrid _textureGrid;

		[SerializeField]
		private GameObject _specialLayoutParent;

		public void Init(
			SleeveProductInfo productInfo,
			DialogBase dialog,
			Dictionary<int, UIBase_CardManager.CardObjData> cardPool,
			Action onPushBuyCrystalBtnCallBack,
			Action onPushBuyRupyBtnCallBack)
		{
			_Init(
				productInfo.saleInfo,
				dialog,
				onPushBuyCrystalBtnCallBack,
				onPushBuyRupyBtnCallBack);

			// The same special-layout test picks the parent here and gates CheckSpecialLayout
			// below, so the two stay consistent.
			GameObject parentObj = _cardSleeveRewardBase.IsSpecialLayout(productInfo.rewardInfoList) ? _specialLayoutParent : _textureGrid.gameObject;
			_cardSleeveRewardBase.SetRewardItems(productInfo.rewardInfoList, parentObj, cardPool);

			// Uses the uncapped reward count, so six rewards still give the 160-wide cells.
			if (productInfo.rewardInfoList.Count >= GRID_CELL_WIDTH_BOUNDARY_COUNT)
			{
				_textureGrid.cellWidth = GRID_CELL_WIDTH_5_ITEMS;
			}
			else
			{
				_textureGrid.cellWidth = GRID_CELL_WIDTH_DEFAULT;
			}

			_textureGrid.Reposition();

			// Runs after Reposition, so its fixed positions are the last ones written.
			_cardSleeveRewardBase.CheckSpecialLayout(parentObj, productInfo.rewardInfoList);
		}
	}
}
