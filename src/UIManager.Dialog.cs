using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard;

/// <summary>
/// Dialogs: UIManager makes them through its DialogManager, which keeps them in open order.
/// </summary>
public partial class UIManager
{
	private const int DIALOG_DEPTH_STEP = 10;
	private const int DIALOG_BASE_DEPTH = 100;

	//! ダイアログの元.
	public DialogBase DialogPrefab = null;

	private DialogManager _dialogManager;
	private ApplicationFinishManager _applicationFinishManager;

	public DialogManager DialogManager
	{
		get
		{
			if (_dialogManager == null)
			{
				_dialogManager = new DialogManager();
			}
			return _dialogManager;
		}
	}

	public ApplicationFinishManager ApplicationFinishManager
	{
		get
		{
			if (_applicationFinishManager == null)
			{
				_applicationFinishManager = new ApplicationFinishManager();
			}
			return _applicationFinishManager;
		}
	}

	public DialogBase NowOpenDialog
	{
		get { return DialogManager.NowOpenDialog; }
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
		DialogBase dialog = DialogManager.CreateDialogClose(false);
		dialog.gameObject.SetActive(true);
		SetLayerRecursive(dialog.transform, _frontLayerObject.layer);
		int depth = DIALOG_BASE_DEPTH;
		if (readDepth && before != null && before != dialog)
		{
			depth = before.GetPanelDepth() + DIALOG_DEPTH_STEP;
		}
		dialog.SetPanelDepth(depth, false);
		dialog.SetSize(DialogBase.Size.M);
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
		return DialogManager.isOpenDialog();
	}

	public bool IsNowOpenActiveDialog()
	{
		return DialogManager.IsNowOpenActiveDialog();
	}

	public void dialogAllClear()
	{
		DialogManager.dialogAllClear();
	}

	partial void ClearDialogsPart()
	{
		dialogAllClear();
	}

	public void ActiveChangeDialogAll(bool active)
	{
		DialogManager.ActiveChangeDialogAll(active);
	}

	public void CloseNotLatestDialogAll()
	{
		DialogManager.CloseNotLatestDialogAll();
	}

	public bool CloseLatestDialog()
	{
		return DialogManager.CloseLatestDialog();
	}

	public bool IsQuitDialog()
	{
		return ApplicationFinishManager.IsQuitDialog();
	}
}
