namespace Wizard
{
	/// <summary>
	/// What the shop screens share: how a product is paid for (sent to the buy APIs as
	/// sales_type). The purchase dialogs sit in ShopCommonUtility.Popups.cs.
	/// </summary>
	public partial class ShopCommonUtility
	{
		/// <summary>
		/// Sent as its number.
		/// </summary>
		public enum SalesType
		{
			free = 0,
			crystal = 1,
			rupy = 2,
			ticket = 3,
		}
	}
}
