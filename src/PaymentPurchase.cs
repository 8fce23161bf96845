/*
 * Purchase record exposing product and order id getters for the payment handlers.
 */
using UnityEngine;

public class PaymentPurchase
{
		public string getProductId ()
		{
				return "";
		}

		public string getOrderId ()
		{
				return "";
		}
}
