/*
 * Callbacks for the payment initialize, purchase, product-list and consume steps. Failures and
 * purchase cancellation pass an error string, and consume success has a separate iOS variant.
 */
using System.Collections.Generic;

public interface IPaymentCallback
{
	void evInitializeSucceeded();

	void evInitializeFailed(string error);

	void evPurchaseSucceeded(PaymentPurchase purchase);

	void evPurchaseFailed(string error);

	void evPurchaseCancelled(string error);

	void evGetProductListSucceeded(List<PaymentSkuInfo> infos);

	void evGetProductListFailed(string error);

	void evConsumePurchaseSucceeded();

	void evConsumePurchaseSucceedediOS();

	void evConsumePurchaseFailed(string error);
}
