/// <summary>
/// One purchasable product as the store lists it: its id, title, price as a number string and as
/// shown, and the currency.
/// </summary>
public class PaymentSkuInfo
{
	public string productId = "";
	public string title = "";
	public string price = "";
	public string formattedPrice = "";
	public string currencyCode = "";
}
