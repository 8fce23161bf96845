using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// A line of the quest's mission list: what to do, the quest points it gives and, once done,
	/// the clear mark (the text greys out). Gauge lines (QuestGaugeItem) add their progress.
	/// </summary>
	public class QuestItemBase : MonoBehaviour
	{
		[SerializeField]
		protected UILabel _itemNameLabel;

		[SerializeField]
		protected UILabel _pointLabel;

		[SerializeField]
		protected GameObject _clearMark;

		public void Initialize(string itemName, int point, bool isClear)
		{
			_itemNameLabel.text = itemName;
			_pointLabel.text = point.ToString();
			_clearMark.SetActive(isClear);
			Color color = isClear ? Color.gray : Color.white;
			_itemNameLabel.color = color;
			_pointLabel.color = color;
		}

		/// <summary>
		/// A line with progress; a plain line shows only its name, points and clear mark.
		/// </summary>
		public virtual void Initialize(string itemName, int point, bool isClear, float currentGaugeValue, float maxGaugeValue)
		{
			Initialize(itemName, point, isClear);
		}
	}
}
