/*
 * A quest item row with a progress gauge: after base initialisation it shows "current/max" as text
 * and fills the gauge with their ratio, capped at one.
 */
using UnityEngine;

namespace Wizard
{
	public class QuestGaugeItem : QuestItemBase
	{
		[SerializeField] UIGauge		_progressGauge;
		[SerializeField] UILabel		_progressGaugeLabel;

		public override void Initialize(string itemName,int point,  bool isClear, float currentGaugeValue, float maxGaugeValue)
		{
			Initialize(itemName, point, isClear);

            _progressGaugeLabel.text = currentGaugeValue.ToString() + "/" + maxGaugeValue.ToString();
			// For current 30 and max 20 the ratio 1.5 is clamped to 1, while the label still reads
			// "30/20"; values below zero are not clamped.
			float progressValue = currentGaugeValue / maxGaugeValue;

			if(progressValue > 1)
			{
				progressValue = 1;
			}

			_progressGauge.Value = progressValue;
			
		}
	}
}
