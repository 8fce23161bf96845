using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The shop's cost checks: whether the user holds a sale's price, the confirmation dialog of
	/// a purchase, and the icons of a ticket price.
	/// </summary>
	public partial class ShopCommonUtility
	{
		/// <summary>
		/// Download path of a ticket item's icon; isMobile gives the small ("_s") icon of the
		/// phone layout.
		/// </summary>
		public static string GetTicketIconPath(string itemId, bool isMobile)
		{
			return Cute.Toolbox.ResourcesManager.GetAssetTypePath(TicketImageName(itemId) + (isMobile ? "_s" : string.Empty), Cute.ResourcesManager.AssetLoadPathType.Item, false);
		}

		/// <summary>Download path of the ticket icon shown at a plate's lower right corner ("_rd").</summary>
		public static string GetTicketIconRightDownPath(string itemId, bool isMobile)
		{
			return Cute.Toolbox.ResourcesManager.GetAssetTypePath(TicketImageName(itemId) + "_rd" + (isMobile ? "_s" : string.Empty), Cute.ResourcesManager.AssetLoadPathType.Item, false);
		}

		private static string TicketImageName(string itemId)
		{
			return new UserGoods(UserGoods.Type.Item, long.Parse(itemId)).GetUserGoodsIndividualImageName();
		}

		/// <summary>The user's holding of what costType pays with (the sale's ticket item for tickets).</summary>
		public static int GetHaveCost(ShopCommonSaleInfo info, SalesType costType)
		{
			switch (costType)
			{
				case SalesType.crystal:
					return PlayerStaticData.UserCrystalCount;
				case SalesType.rupy:
					return PlayerStaticData.UserRupyCount;
				case SalesType.ticket:
					return info.costTicketItemId.HasValue ? PlayerStaticData.GetItemNum(info.costTicketItemId.Value) : 0;
			}
			return 0;
		}

		/// <summary>The sale's price in costType; 0 for a free sale.</summary>
		public static int GetCost(ShopCommonSaleInfo info, SalesType costType)
		{
			switch (costType)
			{
				case SalesType.crystal:
					return info.costCrystal ?? 0;
				case SalesType.rupy:
					return info.costRupy ?? 0;
				case SalesType.ticket:
					return info.costTicket ?? 0;
			}
			return 0;
		}

		/// <summary>
		/// True when the user holds the price. Otherwise onShortage runs (crystals: the shortage
		/// popup) and false is returned.
		/// </summary>
		public static bool IsHaveEnoughCost(ShopCommonSaleInfo info, SalesType costType, Action onShortage)
		{
			if (costType == SalesType.free || info.isFree || GetHaveCost(info, costType) >= GetCost(info, costType))
			{
				return true;
			}
			if (onShortage != null)
			{
				onShortage();
			}
			return false;
		}

		/// <summary>
		/// The purchase confirmation: the confirm prefab shows the price and holding, buy runs
		/// buyApiFunc. confirmMessageId adds a notice under the description.
		/// </summary>
		public static DialogBase CreatePurchaseConfirmPopup(ShopCommonSaleInfo info, SalesType costType, PurchaseConfirm prefabConfirm, Action buyApiFunc, string confirmMessageId = null)
		{
			DialogBase dialog = CreateBasePopupPurchaseConfirm(new EventDelegate(() =>
			{
				if (buyApiFunc != null)
				{
					buyApiFunc();
				}
			}));
			PurchaseConfirm confirm = UnityEngine.Object.Instantiate(prefabConfirm);
			dialog.SetObj(confirm.gameObject);
			string desc = Data.SystemText.Get("Shop_0043", info.name, "1");
			if (!string.IsNullOrEmpty(confirmMessageId))
			{
				desc += "\n" + Data.SystemText.Get(confirmMessageId);
			}
			int cost = GetCost(info, costType);
			int have = GetHaveCost(info, costType);
			switch (costType)
			{
				case SalesType.crystal:
					confirm.SetClystalConfirmDialog(cost, desc, have, info.expirtyTimeInfo);
					break;
				case SalesType.rupy:
					confirm.SetRupyConfirmDialog(cost, desc, have);
					break;
				case SalesType.ticket:
					Texture icon = info.costTicketItemId.HasValue ? Cute.Toolbox.ResourcesManager.LoadObject(Cute.Toolbox.ResourcesManager.GetAssetTypePath(TicketImageName(info.costTicketItemId.Value.ToString()), Cute.ResourcesManager.AssetLoadPathType.Item, true)) as Texture : null;
					confirm.SetTicketConfirmDialog(cost, desc, have, icon);
					break;
				default:
					confirm.SetRupyConfirmDialog(0, desc, have);
					break;
			}
			return dialog;
		}
	}
}
