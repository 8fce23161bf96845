/*
 * Shows the payment flow's result dialogs and loading overlay: purchase success, failure,
 * cancellation, timeouts, PC purchase confirmation and PC errors, each worded from system text
 * keys. The simpler dialogs go through createNewDialog, which builds a closable OK-only dialog at
 * panel depth 3000. PurchaseConfirm and PurchaseFailedPC build their own dialogs. StartLoading and
 * StopLoading pair the centered loading overlay with PaymentImpl's time count.
 */
using System.Collections;
using System.Collections.Generic;
using static Cute.NetworkTask;
using static Cute.Toolbox;
using UnityEngine;
using Wizard;
using Wizard.ErrorDialog;
using Data = Wizard.Data;
// using Wizard.Task;  (no such namespace; nothing here used it)

public class PaymentUI
{
	public IEnumerator GooglePlayPointRewardFinished(string message)
	{
		yield return new WaitForSeconds(0.5f);
		// After a half-second pause, polls once per frame until no network request, timeout or
		// error is pending and no other dialog is open, so the reward message is shown on its own.
		while (NetworkManager.isConnect || NetworkManager.isTimeOut || NetworkManager.isError || UIManager.GetInstance().isOpenDialog())
		{
			yield return 0;
		}
		PaymentUI.createNewDialog(Data.SystemText.Get("Common_0021"), message, DialogBase.Size.S);
		yield break;
	}

	public void PurchaseFinished(string name = "", int amount = 0, int sum = 0, bool isRefundedReceipt = false)
	{
		if (string.IsNullOrEmpty(name))
		{
			name = Data.SystemText.Get("Common_0201");
		}
		string message = Data.SystemText.Get("Shop_0022", new string[]
		{
			name
		});
		// A refunded receipt still builds the message but shows no dialog.
		if (!isRefundedReceipt)
		{
			PaymentUI.createNewDialog("", message, DialogBase.Size.S);
		}
	}

	public void PurchaseFailed(string name = "", int amount = 0, int sum = 0)
	{
		SystemText data = Data.SystemText;
		string title = data.Get("Shop_0025");
		string message = data.Get("Shop_0084");
		PaymentUI.createNewDialog(title, message, DialogBase.Size.S);
	}

	public void PurchaseCancelled(string name = "", int amount = 0, int sum = 0)
	{
		SystemText data = Data.SystemText;
		string title = data.Get("Shop_0025");
		string message = data.Get("Shop_0085");
		PaymentUI.createNewDialog(title, message, DialogBase.Size.S);
	}

	public void PurchaseTimeOut(string message = "", string title = "", DialogBase.Size size = DialogBase.Size.M)
	{
		// Nothing is shown while a battle manager instance exists; ProductListInitTimeOut uses the
		// same guard.
		if (BattleManagerBase.GetIns() != null)
		{
			return;
		}
		SystemText data = Data.SystemText;
		if (string.IsNullOrEmpty(title))
		{
			title = data.Get("Shop_0025");
		}
		if (string.IsNullOrEmpty(message))
		{
			message = data.Get("Shop_0086");
		}
		PaymentUI.createNewDialog(title, message, size);
	}

	public void ProductListInitTimeOut()
	{
		if (BattleManagerBase.GetIns() != null)
		{
			return;
		}
		SystemText data = Data.SystemText;
		string title = data.Get("Shop_0094");
		string message = data.Get("Shop_0093");
		PaymentUI.createNewDialog(title, message, DialogBase.Size.M);
	}

	public void StartLoading(bool useTimeCount = false, bool forProductListInit = false)
	{
		if (useTimeCount)
		{
			PaymentImpl.GetInstance().StartTimeCount(forProductListInit);
		}
		UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
	}

	public void StopLoading()
	{
		// Stops the time count even when StartLoading was called without useTimeCount.
		PaymentImpl.GetInstance().StopTimeCount();
		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
	}

	private static void createNewDialog(string title, string message, DialogBase.Size size = DialogBase.Size.S)
	{
		DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		// An empty title leaves the dialog's default title unchanged; PurchaseFinished passes ""
		// to use this.
		if (title != "")
		{
			dialogBase.SetTitleLabel(title);
		}
		dialogBase.SetText(message, false);
		dialogBase.SetSize(size);
		dialogBase.SetPanelDepth(3000, false);
	}

	public string GetText(string text_id)
	{
		return Data.SystemText.Get(text_id);
	}

	public void PurchaseConfirm(string productId, string name = "", int amount = 0, int sum = 0)
	{
		if (string.IsNullOrEmpty(name))
		{
			name = Data.SystemText.Get("Common_0201");
		}
		DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
		string text = "";
		// Compares the price with the available balance. For example, amount 100 and sum 500
		// confirm the purchase through PaymentPC.purchaceFinish; amount 600 and sum 500 instead
		// open an external payment page in the browser. Both messages include the sum.
		if (amount <= sum)
		{
			text = Data.SystemText.Get("Shop_0110", new string[]
			{
				name,
				sum.ToString()
			});
			dialogBase.SetButtonDelegate(new EventDelegate(delegate()
			{
				PaymentPC.GetInstance().purchaceFinish(productId);
			}), null, null, null);
		}
		else
		{
			text = Data.SystemText.Get("Shop_0111", new string[]
			{
				name,
				sum.ToString()
			});
			dialogBase.SetButtonDelegate(new EventDelegate(delegate()
			{
				Application.OpenURL("https://point.dmm.com/choice/pay");
			}), null, null, null);
		}
		dialogBase.SetText(text, false);
		dialogBase.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		dialogBase.SetTitleLabel(Data.SystemText.Get("Shop_0003"));
		dialogBase.SetSize(DialogBase.Size.M);
		dialogBase.SetPanelDepth(3000, false);
	}

	public void PurchaseFailedPC(ResultCode resultCode)
	{
		// Only a TimeOut result shows a dialog; every other result code returns without any UI.
		if (resultCode == ResultCode.TimeOut)
		{
			DialogBase dialogBase = Dialog.Create("TIMEOUT_NORETRY");
			SystemText data = Data.SystemText;
			dialogBase.SetTitleLabel(data.Get("ErrorHeader_0012"));
			dialogBase.SetText(data.Get("Error_0006"), false);
		}
	}
}
