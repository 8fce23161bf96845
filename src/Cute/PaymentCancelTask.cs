/*
 * Reports a cancelled purchase to the server, sending the product, price and currency together
 * with an error message.
 */
using LitJson;

namespace Cute
{
    public class PaymentCancelTask : NetworkTask
    {
        private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentCancel;

        public override string Url
        {
            get
            {
                return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList[apiType]);
            }
        }

        /// <summary>
        /// 課金キャンセル時に使用するAPIに渡すデータをセットする.
        /// </summary>
        public void SetParameter(PaymentSkuInfo skuInfo, string errorMessage)
        {
            // Only product id, currency code, price and message are filled; isalertagree and
            // isalertactive keep their int default of 0.
            PaymentStartCancelParams param = new PaymentStartCancelParams();
            param.payment.product_id     = skuInfo.productId;
            param.payment.currency_code  = skuInfo.currencyCode;
            param.payment.price          = skuInfo.price;
            param.error.message          = errorMessage;

            Params = param;
        }

        protected override int Parse()
        {
            // No reply fields are read; the result code from the base parse is returned as is.
            return base.Parse();
        }

    }

    /// <summary>
    /// 課金キャンセル時に送るデータ構造.
    /// </summary>
    public class PaymentStartCancelParams : PostParams 
    {
        /// <summary>
        /// Both nested objects are created along with the params object, so SetParameter can assign
        /// their fields without null checks.
        /// </summary>
        public Payment payment = new Payment();

        public PaymentError error = new PaymentError();

        public class PaymentError
        {
            public string message = "";
        }

        public class Payment
        {
            public int isalertagree;

            public int isalertactive;

            public string product_id = "";

            public string price = "";

            public string currency_code = "";
        }
    }
}
