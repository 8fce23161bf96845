namespace Wizard
{
	/// <summary>
	/// How a shop product is sold: its name and picture, its price in crystals, rupies or a ticket
	/// (a price the answer does not give stays unset) and its sales period.
	/// </summary>
	public class ShopCommonSaleInfo
	{
		public string name = string.Empty;
		public string path = string.Empty;
		public int? costCrystal;
		public int? costRupy;
		public int? costTicket;
		public int? costTicketItemId;
		public bool isFree;
		public ShopExpirtyInfo expirtyTimeInfo;
	}
}
