/*
 * Reports a finished PC purchase to the server, sending the product id, Steam app and order ids
 * and the user's Steam country. On a success code, Parse updates the last-purchase record and the
 * cached crystal counts from the reply. It then refreshes the menu bar and, if they exist, the
 * gacha screens.
 */
using System;
using static Cute.Toolbox;
using UnityEngine;

namespace Cute
{
    /// <summary>
    /// 支払い完了処理
    /// </summary>
    public class PaymentPCFinishTask : NetworkTask
    {
        /// <summary>
        /// Picks the API path that Url appends to the application server URL.
        /// </summary>
        private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentPCFinish;
        public override string Url { get { return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList [apiType]); } }

        /// <summary>
        /// Request body for the PC finish call; all fields are strings that default to empty.
        /// </summary>
        public class PaymentPCFinishParams : PostParams
        {
            public string product_id = "";
			public string steam_app_id = "";
			public string steam_order_id = "";
			public string steam_user_country = "";
        }

        /// <summary>
        /// 送信パラメータのセット
        /// </summary>
        public void SetParameter(string ProductId, string StreamAppID = "", string SteamOrderId = "")
        {
			PaymentPCFinishParams p = new PaymentPCFinishParams ();
            p.product_id = ProductId;
			p.steam_app_id = StreamAppID;
			p.steam_order_id = SteamOrderId;
			// The country is the static value stored by PCPlatformSTEAM.Parse during the start
			// call, so the start reply has to be parsed first; until then it is null.
			p.steam_user_country = PCPlatformSTEAM.Country;
			this.Params = p;
        }

        /// <summary>
        /// 返却されたデータの処理
        /// </summary>
        protected override int Parse ()
        {
            // Only result code 1 is handled as success; other codes are returned without changing
            // state.
            int resultCode = base.Parse ();
            if (resultCode != 1) {
                return resultCode;
            }

			if(this.ResponseData ["data"].Count > 0) {
				// A null purchased_times_data resets the record to 0 and null; when present, the
				// csv id is replaced only if its key exists.
				if(this.ResponseData ["data"]["purchased_times_data"] != null) {
					Wizard.Data.Load.data._userCrystalCount._lastPaymentItemBuyNumber = this.ResponseData ["data"]["purchased_times_data"]["number_of_product_purchased"].ToInt ();
					if (this.ResponseData ["data"]["purchased_times_data"].Keys.Contains ("csv_data_id")) {
						Wizard.Data.Load.data._userCrystalCount._lastPaymentId = this.ResponseData ["data"] ["purchased_times_data"] ["csv_data_id"].ToString ();
					}
				} else {
					Wizard.Data.Load.data._userCrystalCount._lastPaymentItemBuyNumber = 0;
					Wizard.Data.Load.data._userCrystalCount._lastPaymentId = null;
				}

				// クリスタル所有数の更新
				Wizard.Data.Load.data._userCrystalCount.total_crystal = this.ResponseData ["data"] ["after_free_crystal"].ToInt () + this.ResponseData ["data"] ["after_crystal"].ToInt ();
				// Counts are set from the after values: free gets after_free_crystal, paid gets
				// after_crystal, and total is their sum.
				Wizard.Data.Load.data._userCrystalCount.free_crystal = this.ResponseData ["data"] ["after_free_crystal"].ToInt ();
				Wizard.Data.Load.data._userCrystalCount.charge_crystal = this.ResponseData ["data"] ["after_crystal"].ToInt ();

				// メニューバーの更新
				MyPageMenu.Instance.UpdateCrystalCount ();
				// ガチャルーレットの更新
				if (CreateItemList.GetInstance () != null) {
					// The gacha screens are updated only when their instances exist.
					CreateItemList.GetInstance ().UpdateCrystalCount ();	//ガチャ画面クリスタル所持数更新
				}

				if (GachaUI.GetInstance () != null) {
					GachaUI.GetInstance ().UpdateUserItemCount ();	//ガチャルーレット画面（コラボはおおけくなる。ガチャTOPはオーバーレイ）バナー用クリスタル所持数更新
				}
			}
			// An empty data object skips all updates and still returns the success code.
			return resultCode;
        }
    }
}
