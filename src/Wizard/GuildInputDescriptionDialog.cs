/*
 * Fills both the input and the label when set, but reads back only the input.
 */
using UnityEngine;

namespace Wizard
{
	public class GuildInputDescriptionDialog : MonoBehaviour
	{
		[SerializeField]
		private UIInput _inputText = null;

		[SerializeField]
		private UILabel _labelText = null;

		public string InputValue
		{
			set
			{
				_inputText.value = value;
				_labelText.text = value;
			}
			get
			{
				return _inputText.value;
			}
		}
	}
}
