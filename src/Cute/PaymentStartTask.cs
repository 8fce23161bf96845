/*
 * Starts a mobile store purchase by sending the SKU's product id, currency code and price,
 * together with two alert flags. On success, Parse records the refund warning type that the server
 * returns.
 */
using static Cute.Toolbox;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// 支払い開始処理
	/// </summary>
	public class PaymentStartTask : NetworkTask
	{
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentStart;
		/// <summary>
		/// Set only after a successful reply; before that it holds the enum's zero value.
		/// </summary>
		public PaymentBase.RefundWarningType NeedRefundWarningType { get; private set; }
		public override string Url { get { return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList [apiType]); } }

		/// <summary>
		/// 送信パラメータのセット
		/// </summary>
		public void SetParameter(PaymentSkuInfo skuInfo, bool isAlertAgree, bool isAlertActive)
		{
			// The start parameters are nested under a payment object, like the finish task's
			// parameters.
			PaymentStartCancelParams paymentStartCancelParams = new PaymentStartCancelParams ();
			paymentStartCancelParams.payment.product_id = skuInfo.productId;
			paymentStartCancelParams.payment.currency_code = skuInfo.currencyCode;
			paymentStartCancelParams.payment.price = skuInfo.price;
			// The flags are sent as 1 for true and 0 for false.
			paymentStartCancelParams.payment.isalertagree = isAlertAgree?1:0;
			paymentStartCancelParams.payment.isalertactive = isAlertActive?1:0;
			this.Params = paymentStartCancelParams;
		}

		/// <summary>
		/// 返却されたデータの処理
		/// </summary>
		protected override int Parse ()
		{
			int resultCode = base.Parse ();
			if (resultCode != 1)
			{
				return resultCode;
			}
			// On success the reply must contain data.refund_penalty_type; its integer is cast to
			// the warning type.
			this.NeedRefundWarningType = (PaymentBase.RefundWarningType)this.ResponseData ["data"] ["refund_penalty_type"].ToInt ();
			return resultCode;
		}
	}
}
