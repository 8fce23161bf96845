/*
 * Shows a pack's gacha point gauge and exchange button, or hides them. SetPackPointLayout decides
 * visibility from the pack, then fills the gauge and sets the button's text, sprites and click
 * handler.
 */
using System;
using Cute;
using UnityEngine;

namespace Wizard
{
	public class GachaPackPointLayout : MonoBehaviour
	{
		[SerializeField] private GameObject _packPointGaugeRoot;
		[SerializeField] private UIGauge _packPointGauge;
		[SerializeField] private UILabel _packPointGaugePointLabel;
		[SerializeField] private UIButton _packPointExchangeButton;
		[SerializeField] private UILabel _packPointExchangeButtonLabel;

		public void SetActivePackPointLayout(bool isActive)
		{
			_packPointGaugeRoot.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// ガチャポイントゲージのセットアップを行う
		/// </summary>
		public void SetPackPointLayout(PackConfig packConfig, Action onClickExchange)
		{
			// The layout shows only for character or leader skin packs that carry point data.
			// Because && binds before ||, missing point data hides the layout for any category.
			if ((packConfig.Category != PackCategory.Character) &&
				(packConfig.Category != PackCategory.LeaderSkinPack) ||
				(packConfig.GachaPointData == null))
			{
				SetActivePackPointLayout(false);
				return;
			}

			SetActivePackPointLayout(true);

			var pointData = packConfig.GachaPointData;

			// ポイントゲージのセットアップ
			SetPointGauge(pointData);

			// ポイント交換ボタンのセットアップ
			SetExchangeButton(pointData, onClickExchange);
		}

		private void SetPointGauge(GachaPointData pointData)
		{
			// Fill ratio and label: 150 of 300 points gives a value of 0.5 and the text "150/300".
			_packPointGauge.Value = (float) pointData.GachaPoint / (float) pointData.ExchangeableGachaPoint;
			_packPointGaugePointLabel.text = pointData.GachaPoint + "/" + pointData.ExchangeableGachaPoint;
		}

		private void SetExchangeButton(GachaPointData pointData, Action onClickExchange)
		{
			// The text and the sprite pair switch together on whether the points can be exchanged
			// now.
			if (pointData.IsExchangeableGachaPoint)
			{
				_packPointExchangeButtonLabel.text = Data.SystemText.Get("Shop_0168");
				_packPointExchangeButton.normalSprite = "btn_common_03_s_off";
				_packPointExchangeButton.pressedSprite = "btn_common_03_s_on";
			}
			else
			{
				_packPointExchangeButtonLabel.text = Data.SystemText.Get("Shop_0169");
				_packPointExchangeButton.normalSprite = "btn_common_02_s_off";
				_packPointExchangeButton.pressedSprite = "btn_common_02_s_on";
			}

			// Clearing first keeps repeated setups from stacking click handlers.
			_packPointExchangeButton.onClick.Clear();
			_packPointExchangeButton.onClick.Add(new EventDelegate(() => onClickExchange.Call()));
		}
	}
}
