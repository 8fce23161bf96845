/*
 * Holds two password input fields, a privacy policy button and an acceptance toggle for a
 * data-link dialog; ResetInputValue clears only the two text fields.
 */
using Cute;
using UnityEngine;
using Wizard.Dialog.Setting;

namespace Wizard.Dialog.DataLink
{
	public class PasswordSetting : MonoBehaviour
	{
		public void ResetInputValue()
		{
			this._firstInput.value = string.Empty;
			this._secondInput.value = string.Empty;
		}

		[SerializeField]
		public UIInputWizard _firstInput;

		[SerializeField]
		public UIInputWizard _secondInput;

		[SerializeField]
		public UIButton _privacyPolicyButton;

		[SerializeField]
		public ItemToggle _acceptToggle;
	}
}
