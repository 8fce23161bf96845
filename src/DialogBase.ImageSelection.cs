using Wizard;
using Wizard.UI.Dialog.ImageSelection;

public partial class DialogBase
{
	/// <summary>
	/// A dialog around an image selection (skins, emblems, countries...): the selection its caller
	/// built is put inside it and opened; button 1 decides.
	/// </summary>
	public static DialogBase CreateImageSelectionDialog(ImageSelection selection, string titleTextId, Size size = Size.M)
	{
		DialogBase dialog = CreateSelectionDialog(titleTextId, size);
		KeepSelection(dialog, selection.gameObject);
		selection.gameObject.SetActive(true);
		selection.Open();
		return dialog;
	}

	//! 絞り込み付き (isLarge: the larger dialog for many items).
	public static DialogBase CreateFilteringImageSelectionDialog(FilteringImageSelection selection, string titleTextId, bool isLarge = false)
	{
		DialogBase dialog = CreateSelectionDialog(titleTextId, isLarge ? Size.L : Size.M);
		KeepSelection(dialog, selection.gameObject);
		selection.Open();
		return dialog;
	}

	//! The selection goes inside the dialog while it is open and back to its holder, hidden, when it closes: the holder keeps it for the next opening.
	private static void KeepSelection(DialogBase dialog, UnityEngine.GameObject selection)
	{
		UnityEngine.Transform holder = selection.transform.parent;
		dialog.SetObj(selection);
		dialog.OnClose += () =>
		{
			selection.transform.parent = holder;
			selection.SetActive(false);
		};
	}

	private static DialogBase CreateSelectionDialog(string titleTextId, Size size)
	{
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.SetSize(size);
		dialog.SetTitleLabel(Data.SystemText.Get(titleTextId));
		dialog.SetButtonLayout(ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetButtonText(Data.SystemText.Get("Common_0004"), Data.SystemText.Get("Common_0005"));
		return dialog;
	}
}
