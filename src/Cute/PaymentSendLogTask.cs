/*
 * Posts a log key and message to the payment log API; the reply is used only for its result code.
 */
using static Cute.Toolbox;
using UnityEngine;

namespace Cute
{
	/// <summary>
	/// ログを送信する
	/// </summary>
	public class PaymentSendLogTask : NetworkTask
	{
		private CuteNetworkDefine.ApiType apiType = CuteNetworkDefine.ApiType.PaymentSendLog;
		public override string Url { get { return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), CuteNetworkDefine.ApiUrlList [apiType]); } }

		/// <summary>
		/// 送信パラメータのセット
		/// </summary>
		public void SetParameter(string logKey, string logMessage)
		{
			// A new parameter object is built on every call, so earlier values do not carry over.
			PaymentSendLogParams PaymentSendLogParams = new PaymentSendLogParams ();
			PaymentSendLogParams.log_key = logKey;
			PaymentSendLogParams.log_message = logMessage;
			this.Params = PaymentSendLogParams;
		}

		/// <summary>
		/// 返却されたデータの処理
		/// </summary>
		protected override int Parse ()
		{
			// The result code from base.Parse is returned unchanged, and no response data is read.
			return base.Parse ();
		}

	}

	public class PaymentSendLogParams : PostParams
	{
		public string log_key = "";
		public string log_message = "";
	}
}
