/*
 * Starts a PC purchase through a platform object that decides how the request is built and how the
 * reply is read. PaymentPCStartTask always creates a Steam platform, which fills the product id,
 * cached price, device IP address and alert flags. On success it stores the Steam user info in
 * static properties that PaymentPCFinishTask later reads. The task also records the refund warning
 * type sent by the server.
 */
using static Cute.Toolbox;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// Strategy for one PC store: builds the start request parameters and reads the store-specific
	/// part of the reply.
	/// </summary>
	public abstract class PCPlatform
	{
		public abstract void Parse(LitJson.JsonData response);
		public abstract PaymentPCStartParams SetParameter(string productId, bool isAlertAgree, bool isAlertActive);
	}

	/// <summary>
	/// 支払い開始APIの送信パラメータ定義
	/// </summary>
	public class PaymentPCStartParams : PostParams
	{
		/// <summary>
		/// アイテムのシリアルコード
		/// </summary>
		public string product_id = "";
		/// <summary>
		/// アイテムの値段
		/// </summary>
		public string price = "";
		/// <summary>
		/// 警告表示に対する同意
		/// </summary>
		public int isalertagree;
		/// <summary>
		/// 警告表示が有効か
		/// </summary>
		public int isalertactive;
	}

	/// <summary>
	/// 支払い開始処理
	/// </summary>
	public class PaymentPCStartTask : NetworkTask
	{
		/// <summary>
		/// Set in the constructor, so every task instance owns its own Steam platform object.
		/// </summary>
		protected PCPlatform _platform;

		/// <summary>
		/// Set only when a successful reply has a non-empty data object; otherwise it keeps the
		/// enum's zero value.
		/// </summary>
		public PaymentBase.RefundWarningType NeedRefundWarningType { get; private set; }
		protected CuteNetworkDefine.ApiType _apiType = CuteNetworkDefine.ApiType.PaymentPCStart;
		public override string Url { get { return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList [_apiType]); } }

		public PaymentPCStartTask()
		{
			this._platform = new PCPlatformSTEAM();
		}
		/// <summary>
		/// 送信パラメータのセット
		/// </summary>
		public void SetParameter(string ProductId, bool isAlertAgree, bool isAlertActive)
		{
			// The platform object returns the parameters, so this task does not build them itself.
			this.Params = this._platform.SetParameter (ProductId, isAlertAgree, isAlertActive);
		}

		/// <summary>
		/// 返却されたデータの処理
		/// </summary>
		protected override int Parse ()
		{
			int resultCode = base.Parse ();
			if (resultCode != 1) {
				return resultCode;
			}

			// An empty data object skips both the platform parsing and the refund warning type.
			if(this.ResponseData ["data"].Count > 0) {
				this._platform.Parse (this.ResponseData ["data"]);
				this.NeedRefundWarningType = (PaymentBase.RefundWarningType)this.ResponseData ["data"] ["refund_penalty_type"].ToInt ();
			}
			return resultCode;
		}

		/// <summary>
		/// Lets the caller reach the platform object used by this task.
		/// </summary>
		public PCPlatform getPCPlatform() {
			return _platform;
		}
	}

	public class PCPlatformSTEAM : PCPlatform {

		/// <summary>
		/// These are static, so they are shared by every instance, and the most recent parsed reply
		/// replaces earlier values.
		/// </summary>
		public static string State { get; private set;}
		public static string Country { get; private set;}
		public static string Currency{ get; private set;}
		public static string Status { get; private set;}

		/// <summary>
		/// One parameter object per platform instance; each SetParameter call overwrites its fields
		/// and returns that same object.
		/// </summary>
		protected PaymentPCStartParamsSTEAM _postParams = new PaymentPCStartParamsSTEAM ();

		public override PaymentPCStartParams SetParameter (string productId, bool isAlertAgree, bool isAlertActive)
		{
			this._postParams.product_id = productId;
			// The price comes from PaymentPC's list, so the PC item list must be loaded first; an
			// unknown product id makes the lookup throw.
			this._postParams.price = PaymentPC.GetInstance ().ProductPriceList [productId];
			this._postParams.ip_address = Toolbox.DeviceManager.GetIpAddress();
			// The flags are sent as 1 for true and 0 for false.
			this._postParams.isalertagree = isAlertAgree?1:0;
			this._postParams.isalertactive = isAlertActive?1:0;
			return this._postParams;
		}

		public override void Parse (LitJson.JsonData response)
		{
			// Reads the steam_user_info object from the data passed in by the task.
			PCPlatformSTEAM.State = response ["steam_user_info"] ["state"].ToString ();
			PCPlatformSTEAM.Country = response ["steam_user_info"] ["country"].ToString ();
			PCPlatformSTEAM.Currency = response ["steam_user_info"] ["currency"].ToString ();
			PCPlatformSTEAM.Status = response ["steam_user_info"] ["status"].ToString ();
		}
	}

	/// <summary>
	/// Steam start request: the common start fields plus the device IP address.
	/// </summary>
	public class PaymentPCStartParamsSTEAM : PaymentPCStartParams {
		public string ip_address = "";
	}
}
