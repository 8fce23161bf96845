/*
 * Once at Start, gives the UILabel on this object, if there is one, the color that ColorCode
 * returns for the chosen id.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// ラベルに対し状態に応じた色の変更を行う
	/// </summary>
	public class LabelColorCodeSet : MonoBehaviour
	{
		[SerializeField]
		private eColorCodeId _color;

		private void Start()
		{
			var label = this.GetComponent<UILabel>();
			if (label)
			{
				label.color = ColorCode.Get(_color);
			}
		}
	}
}
