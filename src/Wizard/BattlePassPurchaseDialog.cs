/*
 * Runs the premium pass purchase as a chain of network callbacks. Create fetches the purchase info
 * and hands the first product still on sale to CreateConfirmDialog, whose blue button checks the
 * crystal count and calls Buy. Buy's answer either shows the received rewards and calls onUpdate
 * once that dialog closes, or calls onUpdate at once when there are none.
 */
using System;
using System.Linq;
using static Cute.Toolbox;

namespace Wizard
{
	/// <summary>
	/// プレミアムパスの購入ダイアログ: 購入情報を取得し、商品 (販売期間内の最初のもの、なければ開かない) の名前・説明・価格を見せ、
	/// クリスタルが足りなければ不足ダイアログを出し、購入したら受け取った報酬を出して onUpdate でバトルパス画面を更新する。
	/// </summary>
	public static class BattlePassPurchaseDialog
	{
		public static void Create(Action onUpdate = null)
		{
			BattlePassPurchaseInfoTask infoTask = new BattlePassPurchaseInfoTask();
			UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(infoTask, (code) =>
			{
				DateTime now = PlayerStaticData.UserTime.GetNowTime();
				// A product with no expiry info, or one without an end time, is on sale; any other
				// product is on sale only strictly before its end time, so at the end time itself
				// it is skipped.
				BattlePassProduct product = infoTask.PurchaseInfo.ProductList.FirstOrDefault(x => x.ExpirtyInfo == null || !x.ExpirtyInfo.HasEndTime || now < x.ExpirtyInfo.EndTime);
				if (product == null)
				{
					return;
				}
				CreateConfirmDialog(infoTask.PurchaseInfo, product, onUpdate);
			}));
		}

		private static void CreateConfirmDialog(BattlePassPurchaseInfo info, BattlePassProduct product, Action onUpdate)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(product.Name);
			// The text stacks the pass description, a blank line, the product description, and
			// then the localized price label and the crystal price.
			dialog.SetText(info.Description + "\n\n" + product.Description + "\n" + Data.SystemText.Get("BattlePass_0020") + " " + product.PriceInCrystal);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.onPushButton1 = () =>
			{
				// The pass is paid in crystals: without enough the shortage popup shows instead.
				if (PlayerStaticData.UserCrystalCount < product.PriceInCrystal)
				{
					ShopCommonUtility.CreateCrystalShortagePopup();
					return;
				}
				Buy(product, onUpdate);
			};
		}

		private static void Buy(BattlePassProduct product, Action onUpdate)
		{
			BattlePassBuyTask buyTask = new BattlePassBuyTask();
			buyTask.SetParameter(product.SeasonId, product.Id);
			UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(buyTask, (code) =>
			{
				if (buyTask.RewardList != null && buyTask.RewardList.Count > 0)
				{
					DialogCreator.CreateRewardReceiveDialog(buyTask.RewardList).OnClose = () =>
					{
						onUpdate.Call();
					};
				}
				else
				{
					onUpdate.Call();
				}
			}));
		}
	}
}
