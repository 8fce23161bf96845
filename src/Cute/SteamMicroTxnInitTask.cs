using System;
using UnityEngine;

namespace Cute
{
    /// <summary>
    /// Asks the server to open a Steam microtransaction for the product. Steam then asks the
    /// player and posts its authorization callback (MicroTxnAuthorizationResponse_t), which
    /// PaymentPC finishes; without an authorization the purchase stays unpaid.
    /// </summary>
    public class SteamMicroTxnInitTask : NetworkTask
    {
        private const string API_PATH = "payment_pc/steam_init_txn";

        public override string Url { get { return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), API_PATH); } }

        public class SteamMicroTxnInitParams : PostParams
        {
            public string product_id = "";
            public string steam_user_country = "";
            public string steam_user_currency = "";
        }

        /// <summary>The order id the server opened, once answered.</summary>
        public string OrderId { get; private set; }

        public void SetParameter(string productId)
        {
            SteamMicroTxnInitParams p = new SteamMicroTxnInitParams();
            p.product_id = productId;
            p.steam_user_country = PCPlatformSTEAM.Country;
            p.steam_user_currency = PCPlatformSTEAM.Currency;
            this.Params = p;
        }

        protected override int Parse()
        {
            int resultCode = base.Parse();
            if (resultCode != 1)
            {
                return resultCode;
            }
            LitJson.JsonData data = this.ResponseData["data"];
            if (data != null && data.IsObject && data.ContainsKey("order_id"))
            {
                OrderId = data["order_id"].ToString();
            }
            return resultCode;
        }
    }
}
