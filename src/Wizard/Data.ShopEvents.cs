using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// The holders of Data whose types the shop-events screens define; each is replaced or refilled by the
	/// task that reads its answer.
	/// </summary>
	public partial class Data
	{
		public static PackInfo PackInfo = new PackInfo();
		public static PackOpen PackOpen = new PackOpen();
		public static RedEtherCampaignResultData RedEtherCampaignResultData;
		public static Scripts.Network.Data.TaskData.SleevePurchase.SleevePurchaseInfo SleevePurchaseInfo = new Scripts.Network.Data.TaskData.SleevePurchase.SleevePurchaseInfo();
		public static Scripts.Network.Data.TaskData.ItemPurchase.ItemPurchaseInfo ItemPurchaseInfo = new Scripts.Network.Data.TaskData.ItemPurchase.ItemPurchaseInfo();
		public static Scripts.Network.Data.TaskData.BuildDeckPurchase.BuildDeckPurchaseInfo BuildDeckPurchaseInfo = new Scripts.Network.Data.TaskData.BuildDeckPurchase.BuildDeckPurchaseInfo();
	}
}
