/*
 * Holds the ID and password input fields of a data-link dialog and can clear both to empty.
 */
using UnityEngine;

namespace Wizard.Dialog.DataLink
{
	public class IdPasswordInput : MonoBehaviour
	{
		public void ResetInputValue()
		{
			this._idInput.value = string.Empty;
			this._passwordInput.value = string.Empty;
		}

		[SerializeField]
		public UIInputWizard _idInput;

		[SerializeField]
		public UIInputWizard _passwordInput;
	}
}
