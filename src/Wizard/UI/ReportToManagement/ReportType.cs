/*
 * A group of report-type toggles. AddSelectCallback reports the 1-based position of whichever
 * toggle turns on.
 */
using UnityEngine;

namespace Wizard.UI.ReportToManagement
{
	/// <summary>
	/// 「通報内容種類」の部品
	/// </summary>
	public class ReportType : MonoBehaviour
	{
		public delegate void IntDelegate(int selectType);
		[SerializeField] UIToggle[] _choices;

		public void AddSelectCallback(IntDelegate onSelect)
		{
			for (var i = 0; i < _choices.Length; ++i)
			{
				// Copied inside the loop so each closure keeps its own type and toggle.
				var type = (i + 1);
				var choice = _choices[i];
				EventDelegate.Add(choice.onChange, () =>
				{
					// onChange fires when a toggle turns off as well, so only turning on is
					// reported.
					if (choice.value)
					{
						onSelect(type);
					}
				});
			}
		}
	}
}
