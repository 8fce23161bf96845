/*
 * Gives the dialog's Wizard.InputDialog component, null when it has none.
 */
using UnityEngine;

public partial class DialogBase
{
	//! 入力ダイアログ部 (InputDialog.Create で作られた時のみ).
	public Wizard.InputDialog InputDialog
	{
		get { return GetComponent<Wizard.InputDialog>(); }
	}
}
