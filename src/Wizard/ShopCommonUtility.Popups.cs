using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The shop's shared dialogs (purchase confirmation, purchase done, crystal shortage) and the
	/// texts and images of a cost or a reward.
	/// </summary>
	public partial class ShopCommonUtility
	{
		/// <summary>The label colour of a usable button and of a disabled one.</summary>
		private static readonly Color BUTTON_LABEL_ENABLE_COLOR = Color.white;
		private static readonly Color BUTTON_LABEL_DISABLE_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);

		/// <summary>
		/// A purchase confirmation: buy (button 1, runs onDecide) or cancel. The caller sets the
		/// title and the text.
		/// </summary>
		public static DialogBase CreateBasePopupPurchaseConfirm(EventDelegate onDecide)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(Data.SystemText.Get("Shop_0038"), Data.SystemText.Get("Common_0003"));
			dialog.SetButtonDelegate(onDecide, null, null, null);
			return dialog;
		}

		/// <summary>The purchase of productName is done (OK).</summary>
		public static DialogBase CreatePurchaseSuccess(string productName)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetTitleLabel(Data.SystemText.Get("Shop_0039"));
			dialog.SetText(Data.SystemText.Get("Shop_0040", productName));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			return dialog;
		}

		/// <summary>
		/// Not enough crystals: button 1 opens the crystal purchase, the other closes.
		/// </summary>
		public static DialogBase CreateCrystalShortagePopup()
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetTitleLabel(Data.SystemText.Get("Shop_0041"));
			dialog.SetText(Data.SystemText.Get("Shop_0042"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(Data.SystemText.Get("Dia_BuyCrystal_001_Button"), Data.SystemText.Get("Common_0003"));
			dialog.onPushButton1 += () => BuyCrystal.CreateBuyCrystal();
			return dialog;
		}

		/// <summary>
		/// The texts of a cost or reward: its count ("×3") and the name of the goods.
		/// </summary>
		public static void GetRewardNames(int rewardType, long userGoodsId, int num, out string numText, out string typeName)
		{
			numText = "×" + num;
			typeName = UserGoods.getUserGoodsName((UserGoods.Type)rewardType, userGoodsId);
		}

		/// <summary>The label follows its button: bright while it can be pushed, grey when disabled.</summary>
		public static void SetButtonLabelStyle(UIButton button, UILabel label)
		{
			if (button == null || label == null)
			{
				return;
			}
			label.color = button.isEnabled ? BUTTON_LABEL_ENABLE_COLOR : BUTTON_LABEL_DISABLE_COLOR;
		}

		/// <summary>
		/// The asset path of a reward's image (its own image for an individual goods).
		/// isFetch gives the object path that loads it; else the asset's download path.
		/// </summary>
		public static string GetRewardImagePath(ShopCommonRewardInfo rewardInfo, bool isFetch = false)
		{
			string name = new UserGoods(rewardInfo.GoodsType, rewardInfo.UserGoodsId).GetUserGoodsIndividualImageName();
			return Cute.Toolbox.ResourcesManager.GetAssetTypePath(name, Cute.ResourcesManager.AssetLoadPathType.Item, isFetch);
		}

		/// <summary>The name shown under a reward (the goods' name, with its count when more than one).</summary>
		public static string GetRewardDetailName(ShopCommonRewardInfo rewardInfo)
		{
			string name = rewardInfo.Name;
			return rewardInfo.Num > 1 ? name + " ×" + rewardInfo.Num : name;
		}
	}
}
