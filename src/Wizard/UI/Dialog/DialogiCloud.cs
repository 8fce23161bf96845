/*
 * A one-button dialog with top, bottom and button texts. On click it plays the decide sound,
 * closes its host dialog if one was set, and then runs OnButtonClick if one was assigned.
 */
namespace Wizard.UI.Dialog {
	using System;
	using UnityEngine;
	
	public class DialogiCloud : MonoBehaviour {
		DialogBase _dialog;
		
		[SerializeField] UIButton	_button;
		[SerializeField] UILabel	_buttonLabel;
		[SerializeField] UILabel	_label;
		[SerializeField] UILabel	_labelBottom;

		public Action OnButtonClick { get; set; }

		void Start() {
			// ShrinkContent scales the main text down so that long messages fit the label.
			_label.overflowMethod = UILabel.Overflow.ShrinkContent;
			
			UIEventListener.Get(_button.gameObject).onClick = delegate ( GameObject g ) {
				GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE, false);

				// The dialog can work without a host, in which case only the callback runs.
				if ( _dialog != null ) {
					_dialog.Close();
				}
				
				if ( OnButtonClick != null ) {
					OnButtonClick();
				}
			};
		}
		
		public void SetDialog(DialogBase dialog) {
			_dialog	= dialog;
		}
		
		public void SetText( string text, string textBottom, string textButton ) {
			_label.text		= text;
			_labelBottom.text = textBottom;
			_buttonLabel.text	= textButton;
		}
	}
}
