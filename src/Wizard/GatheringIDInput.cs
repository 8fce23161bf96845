/*
 * Gives a six-digit gathering ID entry field with paste and search buttons. Start wires the three
 * UI events and greys the search button. Each edit or paste re-checks the text with
 * UIUtil.IsValidIdDigits to decide whether the button stays grey. Search sends a
 * GatheringGetInfoTask and hands the finished task to whoever assigned OnGetInfo.
 */
using System;
using UnityEngine;

namespace Wizard
{
	public class GatheringIDInput : MonoBehaviour
	{
		[SerializeField]
		private UIButton _searchButton;
		[SerializeField]
		private UIButton _pasteButton;
		[SerializeField]
		private UIInputWizard _idInput;

		public Action<GatheringGetInfoTask> OnGetInfo { get; set; }

		private void Start()
		{
			_searchButton.onClick.Add(new EventDelegate(delegate()
			{
				this.OnClickSearchButton();
			}));
			this._idInput.onChange.Add(new EventDelegate(delegate()
			{
				this.OnChangeInputId();
			}));
			this._pasteButton.onClick.Add(new EventDelegate(delegate()
			{
				this.Paste();
			}));
			// Greyed at start; only OnChangeInputId lifts the grey once the text passes the digit
			// check.
			UIManager.SetObjectToGrey(this._searchButton.gameObject, true, null, null);
		}

		private void OnChangeInputId()
		{
			// The button is grey whenever UIUtil.IsValidIdDigits rejects the current text for a
			// length of 6.
			UIManager.SetObjectToGrey(this._searchButton.gameObject, !UIUtil.IsValidIdDigits(_idInput.value, 6), null, null);
		}

		private void OnClickSearchButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			GatheringGetInfoTask gatheringGetInfoTask = new GatheringGetInfoTask();
			gatheringGetInfoTask.SetParameter(_idInput.value);
			// The result code is ignored, so the callback always forwards the task.
			base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(gatheringGetInfoTask, delegate(Cute.NetworkTask.ResultCode code)
			{
				this.OnSuccessGetGatheringInfo(gatheringGetInfoTask);
			}, null, null, true, false, true, true));
		}

		private void OnSuccessGetGatheringInfo(GatheringGetInfoTask task)
		{
			// OnGetInfo must be assigned before a search completes, because it is invoked without
			// a null check.
			OnGetInfo(task);
		}

		private void Paste()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			string clipboardText = ClipboardHelper.Clipboard;
			// Maps full-width digits U+FF10–U+FF19 to ASCII by subtracting 65296 and adding 48;
			// for example '３' (65299) becomes 65299 − 65296 + 48 = 51, which is '3'.
			clipboardText = System.Text.RegularExpressions.Regex.Replace(clipboardText, "[０-９]", (System.Text.RegularExpressions.Match match) => ((char)((int)match.Value[0] - 65296 + 48)).ToString());
			clipboardText = System.Text.RegularExpressions.Regex.Replace(clipboardText, "\\s", "");
			// Clipboard text that still fails the check after cleanup is dropped, and the field
			// keeps its old value.
			if (!UIUtil.IsValidIdDigits(clipboardText, 6))
			{
				return;
			}
			this._idInput.value = clipboardText;
			// Re-runs the grey check for the pasted value.
			this.OnChangeInputId();
		}
	}
}
