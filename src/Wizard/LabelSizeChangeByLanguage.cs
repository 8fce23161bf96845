/*
 * Once at Start, resizes the assigned label when the current text language string equals the
 * chosen language's enum name; a width or height of zero leaves that side unchanged.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// 言語に応じてラベルサイズを変える
	/// </summary>
	public class LabelSizeChangeByLanguage : MonoBehaviour
	{
		[SerializeField]
		private Global.LANG_TYPE _language = Global.LANG_TYPE.Max;
		[SerializeField]
		private UILabel _label;
		[SerializeField]
		private int _width;
		[SerializeField]
		private int _height;

		private void Start()
		{
			if(_label == null)
			{
				return;
			}

			if(Cute.CustomPreference.GetTextLanguage() == this._language.ToString())
			{
				if(_width != 0) 		_label.width = _width;
				if(_height != 0) 	_label.height = _height;
			}
		}
	}
}
