using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialogs: made from DialogPrefab on the front layer and kept in open order; the newest open
/// one is NowOpenDialog.
/// </summary>
public partial class UIManager
{
	private const int DIALOG_DEPTH_STEP = 10;
	private const int DIALOG_BASE_DEPTH = 100;

	//! ダイアログの元.
	public DialogBase DialogPrefab = null;

	private readonly List<DialogBase> _dialogs = new List<DialogBase>();

	private List<DialogBase> LiveDialogs()
	{
		_dialogs.RemoveAll(x => x == null || !x.IsOpen());
		return _dialogs;
	}

	public DialogBase NowOpenDialog
	{
		get
		{
			List<DialogBase> dialogs = LiveDialogs();
			return dialogs.Count > 0 ? dialogs[dialogs.Count - 1] : null;
		}
	}

	/// <summary>
	/// Makes a dialog with a close button, above the open ones (readDepth), hiding their back
	/// views when asked.
	/// </summary>
	public DialogBase CreateDialogClose(bool readDepth = true, bool hideActiveBackViews = false)
	{
		DialogBase before = NowOpenDialog;
		if (hideActiveBackViews && before != null)
		{
			before.InactiveBackView();
		}
		DialogBase dialog = Instantiate(DialogPrefab);
		dialog.transform.parent = _frontLayerObject.transform;
		dialog.transform.localPosition = Vector3.zero;
		dialog.transform.localScale = Vector3.one;
		dialog.gameObject.SetActive(true);
		SetLayerRecursive(dialog.transform, _frontLayerObject.layer);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.NONE);
		int depth = DIALOG_BASE_DEPTH;
		if (readDepth && before != null)
		{
			depth = before.GetPanelDepth() + DIALOG_DEPTH_STEP;
		}
		dialog.SetPanelDepth(depth, false);
		dialog.SetSize(DialogBase.Size.M);
		_dialogs.Add(dialog);
		return dialog;
	}

	//! OKだけの確認ダイアログ.
	public DialogBase CreateConfirmationDialog(string text)
	{
		DialogBase dialog = CreateDialogClose();
		dialog.SetSize(DialogBase.Size.S);
		dialog.SetText(text);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		return dialog;
	}

	/// <summary>
	/// A dialog that shows a URL and opens it when the button is pushed.
	/// </summary>
	public static DialogBase ShowDialogUrl(string title, string url, Action onClose = null)
	{
		DialogBase dialog = GetInstance().CreateDialogClose();
		dialog.SetSize(DialogBase.Size.S);
		dialog.SetTitleLabel(title);
		dialog.SetText(url);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.onPushButton1 = () => Application.OpenURL(url);
		dialog.OnClose = onClose;
		return dialog;
	}

	public bool isOpenDialog()
	{
		return LiveDialogs().Count > 0;
	}

	//! 表示中のダイアログがあるか (hidden ones do not count).
	public bool IsNowOpenActiveDialog()
	{
		return LiveDialogs().Exists(x => x.gameObject.activeInHierarchy);
	}

	public void dialogAllClear()
	{
		foreach (DialogBase dialog in LiveDialogs())
		{
			Destroy(dialog.gameObject);
		}
		_dialogs.Clear();
	}

	partial void ClearDialogsPart()
	{
		dialogAllClear();
	}

	public void ActiveChangeDialogAll(bool active)
	{
		foreach (DialogBase dialog in LiveDialogs())
		{
			dialog.SetActive(active);
		}
	}

	//! 最新以外を閉じる.
	public void CloseNotLatestDialogAll()
	{
		DialogBase latest = NowOpenDialog;
		foreach (DialogBase dialog in new List<DialogBase>(_dialogs))
		{
			if (dialog != latest)
			{
				Destroy(dialog.gameObject);
				_dialogs.Remove(dialog);
			}
		}
	}

	//! 最新を選ばずに閉じる.
	public bool CloseLatestDialog()
	{
		DialogBase latest = NowOpenDialog;
		if (latest == null)
		{
			return false;
		}
		latest.CloseWithoutSelect();
		return true;
	}
}
