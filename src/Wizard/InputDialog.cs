/*
 * Builds a one-line text input dialog on a DialogBase and caps what is typed by display width and
 * by character count. Create makes the dialog and calls Setup, which fills in any missing label,
 * input or toggle, so the properties below can assume they exist. Each edit goes through
 * OnChangeInput, and so does each value set through InputAreaLabel. Both send the text through
 * Limit, which keeps the longest prefix that fits.
 */
using System.Text;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The one-line text input dialog: a dialog whose InputAreaObjs hold the input label (0), a
	/// spare label (1), the text above the field (2) and the hint below it (3), plus an optional toggle.
	/// Input is limited by width (half-width 1, full-width 2) and by character count.
	/// </summary>
	public class InputDialog : MonoBehaviour
	{
		private const int LABEL_INPUT = 0;
		private const int LABEL_TOP = 2;
		private const int LABEL_BOTTOM = 3;

		private DialogBase _dialog;
		private UIInput _input;
		private UIToggle _toggle;
		private int _widthLimit;
		private int _charLimit;

		/// <param name="widthLimit">幅の上限(全角2・半角1)</param>
		/// <param name="charLimit">文字数の上限</param>
		public static DialogBase Create(int widthLimit, int charLimit, UIInput.KeyboardType keyboardType)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(true, false);
			// Reuses an InputDialog already on the dialog object and adds one only if none is
			// there.
			InputDialog inputDialog = dialog.gameObject.GetComponent<InputDialog>() ?? dialog.gameObject.AddComponent<InputDialog>();
			inputDialog.Setup(dialog, widthLimit, charLimit);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			return dialog;
		}

		private void Setup(DialogBase dialog, int widthLimit, int charLimit)
		{
			_dialog = dialog;
			_widthLimit = widthLimit;
			_charLimit = charLimit;
			if (dialog.InputAreaObjs == null)
			{
				GameObject area = new GameObject("InputArea");
				area.transform.parent = dialog.transform;
				dialog.InputAreaObjs = area.AddComponent<NguiObjs>();
			}
			NguiObjs objs = dialog.InputAreaObjs;
			// An array too short to reach LABEL_BOTTOM is replaced by a new one of four slots, so
			// indexes 0 to 3 are always valid.
			if (objs.labels == null || objs.labels.Length <= LABEL_BOTTOM)
			{
				objs.labels = new UILabel[LABEL_BOTTOM + 1];
			}
			// Every empty slot gets a new child label, so the properties below never meet a null
			// label.
			for (int i = 0; i < objs.labels.Length; i++)
			{
				if (objs.labels[i] == null)
				{
					GameObject labelObj = new GameObject("Label" + i);
					labelObj.transform.parent = objs.transform;
					objs.labels[i] = labelObj.AddComponent<UILabel>();
				}
			}
			_input = objs.GetComponentInChildren<UIInput>(true);
			if (_input == null)
			{
				_input = objs.labels[LABEL_INPUT].gameObject.AddComponent<UIInput>();
			}
			_input.label = objs.labels[LABEL_INPUT];
			// The widget's own character limit gets the width limit, which is never smaller than
			// the width-counted length that Limit allows.
			_input.characterLimit = widthLimit;
			_input.onChange.Add(new EventDelegate(OnChangeInput));
			if (objs.toggles != null && objs.toggles.Length > 0)
			{
				_toggle = objs.toggles[0];
			}
			if (_toggle == null)
			{
				GameObject toggleObj = new GameObject("Toggle");
				toggleObj.transform.parent = objs.transform;
				_toggle = toggleObj.AddComponent<UIToggle>();
				objs.toggles = new UIToggle[] { _toggle };
			}
			// The toggle starts hidden; EnableToggleDisplay shows it.
			_toggle.gameObject.SetActive(false);
		}

		/// <summary>
		/// Runs on each edit and writes the text back only when Limit shortened it.
		/// </summary>
		private void OnChangeInput()
		{
			string limited = Limit(_input.value, _widthLimit, _charLimit);
			if (limited != _input.value)
			{
				_input.value = limited;
			}
			_input.label.text = _input.value;
		}

		public string InputAreaLabel
		{
			get { return _input.value; }
			set
			{
				// A null value is stored as an empty string, and the stored text is already cut to
				// both limits.
				_input.value = Limit(value ?? string.Empty, _widthLimit, _charLimit);
				_input.label.text = _input.value;
			}
		}

		public string TopLabelText
		{
			get { return _dialog.InputAreaObjs.labels[LABEL_TOP].text; }
			set { _dialog.InputAreaObjs.labels[LABEL_TOP].text = value; }
		}

		public string BottomLabelText
		{
			get { return _dialog.InputAreaObjs.labels[LABEL_BOTTOM].text; }
			set { _dialog.InputAreaObjs.labels[LABEL_BOTTOM].text = value; }
		}

		public bool EnableToggleDisplay
		{
			get { return _toggle.gameObject.activeSelf; }
			set { _toggle.gameObject.SetActive(value); }
		}

		public bool ToggleChecked
		{
			get { return _toggle.value; }
			set { _toggle.value = value; }
		}

		/// <summary>
		/// Cuts the input being edited (UIInput.current) to the width limit.
		/// </summary>
		public static void TextInputLimitCheck(int widthLimit)
		{
			// Works on whichever UIInput is being edited, not on an InputDialog instance.
			UIInput input = UIInput.current;
			if (input == null || widthLimit <= 0)
			{
				return;
			}
			// int.MaxValue for the count makes this check width only.
			string limited = Limit(input.value, widthLimit, int.MaxValue);
			if (limited != input.value)
			{
				input.value = limited;
			}
		}

		// 全角2・半角1で幅を数えて上限内に切り詰める
		private static string Limit(string text, int widthLimit, int charLimit)
		{
			// Null or empty text comes back as it is.
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			StringBuilder sb = new StringBuilder();
			int width = 0;
			int chars = 0;
			foreach (char c in text)
			{
				// ASCII and half-width katakana (U+FF61 to U+FF9F) count 1, every other UTF-16
				// unit counts 2, so each half of a surrogate pair counts 2.
				int w = (c < 0x80 || (c >= 0xFF61 && c <= 0xFF9F)) ? 1 : 2;
				// A limit of 0 or less switches that check off. For example, with widthLimit 5,
				// "abあい" counts 1, 2, 4, then 6 and stops, giving "abあ".
				if ((widthLimit > 0 && width + w > widthLimit) || (charLimit > 0 && chars + 1 > charLimit))
				{
					break;
				}
				width += w;
				chars++;
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
