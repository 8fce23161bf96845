/*
 * A menu dialog with contact, report and delete-account actions. Each action plays the decide
 * sound, opens its own follow-up dialog, and then closes the host dialog given to SetDialog.
 */
namespace Wizard.UI.Dialog {
	using UnityEngine;

	public class DialogContactMenu : MonoBehaviour {
		DialogBase _dialog;

		[SerializeField] UIButton _deleteAccountButton;

		void Start() {
			// Only the delete-account button is wired here in code. The contact and report
			// handlers are public methods.
			UIEventListener.Get(_deleteAccountButton.gameObject).onClick = delegate (GameObject g) {
				this.OnClickDeleteAccountButton();
			};
		}

		/// <summary>
		/// Must be called before any handler runs, because each handler closes _dialog.
		/// </summary>
		public void SetDialog(DialogBase dialog) {
			_dialog = dialog;
		}

		public void OnBtnContact() {
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			DialogSupport.Create();
			_dialog.Close();
		}
		public void OnBtnReport() {
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			UI.ReportToManagement.DialogReportToManagement.Create( -1 ); 
			_dialog.Close();
		}
		private void OnClickDeleteAccountButton() {
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			AccountDeleteConfirmDialog.Create();
			_dialog.Close();
		}
	}
}
