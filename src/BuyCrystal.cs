/*
 * Opens the crystal purchase flow. When special crystals are enabled and the call is not
 * birthday-only, a special dialog opens; otherwise the product list is requested from PaymentPC.
 * Once that list arrives, the item list dialog is built, preceded by a privacy prompt if video
 * recording or publishing is active. The dialog's two buttons forward to the embedded
 * CreateItemList birthday handlers. Closing the dialog may finalize payment, may show an exit
 * privacy dialog, and clears UIManager's IsCrystalDialogExe flag.
 */
using UnityEngine;
using Cute;
using static Wizard.Data;

public class BuyCrystal : MonoBehaviour {

	/// <summary>
	/// クリスタル購入ダイアログをUIManagerから生成
	/// </summary>
	public static void CreateBuyCrystal(bool isPlaySe = true,string scrollToProductId = null, bool onlyInputBirthday = false, System.Action onCancel = null, System.Action onFinish = null, bool isSpecialCrystal = false) {

		// The decide sound plays before either dialog path is chosen.
		if (isPlaySe)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		}

		// A birthday-only call always takes the else branch, even when special crystals are
		// enabled.
		if (!onlyInputBirthday && Wizard.Data.Load.data._userCrystalCount.EnableSpecialCrystal)
		{
			SpecialCrystalDialog.Create(UIManager.GetInstance().LegendCrystalBuyDialogPrefab, scrollToProductId, onCancel, onFinish);
		}
		else
		{
			InstantiateCrystalDialog(scrollToProductId, onlyInputBirthday, onCancel, onFinish, isSpecialCrystal);
		}
	}

	public static void InstantiateCrystalDialog(string scrollToProductId = null, bool onlyInputBirthday = false, System.Action onCancel = null, System.Action onFinish = null, bool isSpecialCrystal = false)
	{
		// The dialog is not built here; it opens only from the ProductListSucceeded handler, and a
		// failure goes to PaymentListErrorDialog.
		var payment = PaymentPC.GetInstance();
		payment.initialize();

		payment.ProductListFailed += PaymentListErrorDialog;
		payment.ProductListSucceeded += () => CheckVideoHostingRunningAndOpenItemList(scrollToProductId, onlyInputBirthday, onCancel, onFinish, isSpecialCrystal);
	}

	private static void CheckVideoHostingRunningAndOpenItemList(string scrollToProductid, bool onlyInputBirthday = false, System.Action onCancel = null, System.Action onFinish = null, bool isSpecialCrystal = false) {

		// While recording or publishing, OpenItemList runs only from the privacy dialog's
		// callback.
		if (SingletonMonoBehaviour<VideoHostingManager>.instance.IsRecording() || SingletonMonoBehaviour<VideoHostingManager>.instance.IsPublising()) {
			VideoHostingUtil.CreateDialogPrivacyBuyCrystalEnter(() => OpenItemList(scrollToProductid, onlyInputBirthday, onCancel, onFinish, isSpecialCrystal));
		} else {
			OpenItemList(scrollToProductid, onlyInputBirthday, onCancel, onFinish, isSpecialCrystal);
		}
	}

	private static void OpenItemList(string scrollToProductId, bool onlyInputBirthday = false, System.Action onCancel = null, System.Action onFinish = null, bool isSpecialCrystal = false) {

		var buyCrystal = Instantiate(UIManager.GetInstance().BuyCrystalPrefab);
		// Set true here and reset to false in OnClose.
		UIManager.GetInstance().IsCrystalDialogExe = true;
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetTitleLabel(SystemText.Get("Shop_0003"));
		dialog.SetObj(buyCrystal.gameObject);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialog.isNotCloseWindowButton1 = true;
		dialog.SetButtonText(Wizard.Data.SystemText.Get("Dia_BuyCrystal_001_Button"));

		dialog.OnClose = delegate ()
		{
			// Finalize is skipped only when isSpecialCrystal and onlyInputBirthday are both true;
			// a special, non-birthday call still finalizes.
			if (!isSpecialCrystal || !onlyInputBirthday)
			{
				PaymentImpl.GetInstance().finalize();
			}

			if (VideoHostingUtil.IsAutoPauseRecording() || VideoHostingUtil.IsAutoPausePublishing()) {
				VideoHostingUtil.CreateDialogPrivacyBuyCrystalExit();
			}
			UIManager.GetInstance().IsCrystalDialogExe = false;
		};
		UIManager.GetInstance().closeInSceneLoading(true);

		var item_list = buyCrystal.gameObject.GetComponent<CreateItemList>();
		item_list.ParentDialogBase = dialog;
		item_list.ScrollToProductId = scrollToProductId;
		item_list.IsOnlyInputBirthday = onlyInputBirthday;
		// After a birthday update, onFinish runs, and in birthday-only mode the dialog closes
		// itself.
		item_list.OnFinishUpdateBirthday = () =>
		{
			onFinish.Call();
			if (onlyInputBirthday)
			{
				dialog.Close();
			}
		};

		dialog.onPushButton1 = delegate ()
		{
			item_list.BirthUpdateButtonClickCallBack();   // 誕生日を入力
		};

		dialog.onPushButton2 = delegate ()
		{
			item_list.BirthCancelButtonClickCallBack();   // 誕生日の入力をやめる
		};

		dialog.onCloseWithoutSelect = delegate ()
		{
			onCancel.Call();
		};
	}

	public static void PaymentListErrorDialog()
	{
		// No error dialog is shown while a battle manager instance exists.
		if (BattleManagerBase.GetIns() != null)
		{
			return;
		}

		DialogBase dialog = UIManager.GetInstance().CreateDialogClose( false);
		dialog.SetTitleLabel(SystemText.Get("Shop_0094"));
		dialog.SetSize(DialogBase.Size.M);
		dialog.SetText(SystemText.Get("Shop_0093"), false);
		dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dialog.SetPanelDepth(100, false);
	}

    public void OnClickCredit()
    {
        // Uses all defaults: the sound plays, there is no scroll target, and the full purchase
        // flow runs.
        CreateBuyCrystal();
    }
}
