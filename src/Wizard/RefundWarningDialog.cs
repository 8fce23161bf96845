/*
 * Shows a refund warning before a purchase goes on, chosen by the warning type. NONE calls
 * onFinish at once. WARNING offers a confirm button that calls onFinish, and its cancel and close
 * paths do not call it. Any other type shows a notice with only an OK button, and closing it never
 * calls onFinish, so the flow stops there.
 */
using Cute;

namespace Wizard
{
	public class RefundWarningDialog
	{
		//ダイアログ用パネルのdepth値
		private const int PANEL_DEPTH = 25;

		/// <summary>
		/// 警告ダイアログを表示
		/// </summary>
		public static void Start(PaymentBase.RefundWarningType warningType, System.Action onFinish)
		{
			//警告すべきアイテムが無い場合は何も出さずにすぐフローを進行
			if (warningType == PaymentBase.RefundWarningType.NONE)
			{
				onFinish.Call();
			}
			else
			{
				var systemText = Data.SystemText;
				var dialog = UIManager.GetInstance().CreateDialogClose();
				dialog.SetPanelDepth(PANEL_DEPTH);

				if (warningType == PaymentBase.RefundWarningType.WARNING)
				{
					dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
					dialog.SetTitleLabel(systemText.Get("Shop_0215"));
					dialog.SetText(systemText.Get("Shop_0216"));
					dialog.SetButtonText(systemText.Get("Dia_BuyCrystal_004_Button"));
					dialog.onPushButton1 = () => onFinish.Call(); //次に進むボタンはコールバックを返す
					dialog.onPushButton2 = () => OnPaymentCancel();
					dialog.onCloseWithoutSelect = () => OnPaymentCancel();
				}
				else
				{
					dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
					dialog.SetTitleLabel(systemText.Get("Shop_0218"));
					dialog.SetText(systemText.Get("Shop_0217"));
					dialog.OnClose = () => OnPaymentCancel();
				}
			}
		}
	
		private static void OnPaymentCancel()
		{
		}
	}
}
