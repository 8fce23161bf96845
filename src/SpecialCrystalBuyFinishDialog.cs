/*
 * Builds the close dialog with an OK button that follows a special crystal purchase. Its title
 * comes from the pack info or a system text. With a prefab, the dialog holds an instance of the
 * prefab that Set fills; without one, the product name becomes the dialog's text.
 */
using UnityEngine;
using Wizard;

/// <summary>
/// The notice after a special crystal pack was bought: the pack's dialog title, its name and
/// background, in a dialog with an OK button.
/// </summary>
public class SpecialCrystalBuyFinishDialog : MonoBehaviour
{
	[SerializeField]
	private UILabel _productNameLabel;

	[SerializeField]
	private UITexture _backgroundTexture;

	public static DialogBase Create(GameObject prefab, SpecialCrystalInfo info, string productName)
	{
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
		// Falls back to the Shop_0003 system text when info is null or its title is empty.
		dialog.SetTitleLabel(info != null && !string.IsNullOrEmpty(info.DialogTitle) ? info.DialogTitle : Data.SystemText.Get("Shop_0003"));
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		// Without a prefab there is no label or texture to fill, so the name is shown as plain
		// text.
		if (prefab == null)
		{
			dialog.SetText(productName ?? string.Empty);
			return dialog;
		}
		GameObject obj = Instantiate(prefab);
		dialog.SetObj(obj);
		// The component is added when the prefab lacks it. Its serialized fields are then null,
		// and Set skips them.
		SpecialCrystalBuyFinishDialog content = obj.GetComponent<SpecialCrystalBuyFinishDialog>() ?? obj.AddComponent<SpecialCrystalBuyFinishDialog>();
		content.Set(info, productName);
		return dialog;
	}

	private void Set(SpecialCrystalInfo info, string productName)
	{
		if (_productNameLabel != null)
		{
			_productNameLabel.text = productName ?? string.Empty;
		}
		// The background keeps the prefab's own texture unless the info names a file.
		if (_backgroundTexture != null && info != null && !string.IsNullOrEmpty(info.DialogBGImageFileName))
		{
			Cute.ResourcesManager resources = Cute.Toolbox.ResourcesManager;
			_backgroundTexture.mainTexture = resources.LoadObject<Texture>(resources.GetAssetTypePath(info.DialogBGImageFileName, Cute.ResourcesManager.AssetLoadPathType.SpecialCrystal), false);
		}
	}
}
