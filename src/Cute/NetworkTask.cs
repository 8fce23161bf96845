using System;
using LitJson;
using UnityEngine.Networking;

namespace Cute
{
	/// <summary>
	/// One request to the game server: the URL, the parameters posted as JSON, and the parsing of
	/// the JSON answer {"data_headers": {"result_code": 1, ...}, "data": {...}}.
	/// NetworkManager.Connect sends it and calls back.
	/// </summary>
	public abstract class NetworkTask
	{
		public enum ResultCode
		{
			Success,
			Error,
			TimeOut,
		}

		/// <summary>
		/// Full request URL: the server URL setting followed by the API path.
		/// </summary>
		public abstract string Url { get; }

		/// <summary>
		/// Posted as a JSON object whose members are the public fields of the params class.
		/// </summary>
		public PostParams Params;

		/// <summary>
		/// The parsed answer; null until the server replied.
		/// </summary>
		public JsonData ResponseData { get; protected set; }

		/// <summary>
		/// The answer's text as received.
		/// </summary>
		public string ResponseText { get; private set; }

		protected int resultCode;

		/// <summary>
		/// Set by a task that reads the raw answer itself (an image, headers); Parse is then
		/// skipped and the task reports through CallbackOnSuccess.
		/// </summary>
		public Action<UnityWebRequest> CallbackOnUnityWebRequestDone;

		public Action<ResultCode> CallbackOnSuccess;
		public Action<ResultCode> CallbackOnFailure;
		public Action<int> CallbackOnGameServerError;

		/// <summary>
		/// Result codes that this task handles itself: NetworkManager opens no error dialog for
		/// them.
		/// </summary>
		internal SkipCuteCheckResultCodes skipCuteCheckResultCodes = new SkipCuteCheckResultCodes();

		/// <summary>
		/// Seconds before the request counts as timed out.
		/// </summary>
		public int TimeOutSeconds = 30;

		/// <summary>
		/// True once an answer was parsed with the success result code.
		/// </summary>
		public bool IsResultSuccess { get { return ResponseData != null && resultCode == NetworkManager.RESULT_CODE_SUCCESS; } }

		/// <summary>
		/// A timed-out request opens no retry dialog: the task fails with ResultCode.TimeOut.
		/// </summary>
		public bool IsSkipTimeOutPopup { get; private set; }

		/// <summary>
		/// A request that failed with an HTTP error opens no retry dialog: the task fails with
		/// ResultCode.Error.
		/// </summary>
		public bool IsSkipHttpStatusErrorPopup { get; private set; }

		public int GetResultCode()
		{
			return resultCode;
		}

		/// <summary>
		/// No result code of this task opens the error dialog; the caller handles them.
		/// </summary>
		public void SkipAllCuteResultCodeCheckErrorPopup()
		{
			skipCuteCheckResultCodes.setSkipAll(true);
		}

		public void SkipCuteTimeOutPopup()
		{
			IsSkipTimeOutPopup = true;
		}

		public void SkipCuteHttpStatusErrorPopup()
		{
			IsSkipHttpStatusErrorPopup = true;
		}

		/// <summary>
		/// The request body.
		/// </summary>
		public virtual string GetPostBody()
		{
			if (Params == null)
			{
				return "{}";
			}
			return JsonMapper.ToJson(Params);
		}

		/// <summary>
		/// Reads the common header; tasks override it, call it first and read their data when it
		/// returns 1.
		/// </summary>
		protected virtual int Parse()
		{
			JsonData headers = ResponseData["data_headers"];
			resultCode = headers["result_code"].ToInt();
			return resultCode;
		}

		/// <summary>
		/// Takes the answer's text and parses it; a body that is not the expected JSON gives -1.
		/// </summary>
		public int SetResponse(string text)
		{
			ResponseText = text;
			try
			{
				ResponseData = JsonMapper.ToObject(text);
			}
			catch (JsonException)
			{
				resultCode = -1;
				return resultCode;
			}
			if (ResponseData == null || !ResponseData.IsObject || !ResponseData.Keys.Contains("data_headers"))
			{
				resultCode = -1;
				return resultCode;
			}
			return Parse();
		}

		/// <summary>
		/// The task handles every result code itself: no error dialog opens for it.
		/// </summary>
		public void SkipAllNetworkChecks()
		{
			skipCuteCheckResultCodes.setSkipAll(true);
		}

		internal void SkipResultCode(int code)
		{
			skipCuteCheckResultCodes.Add(code);
		}

		/// <summary>
		/// The task handles this result code itself: no error dialog opens for it.
		/// </summary>
		public void AddSkipCuteCheckResultCode(int code)
		{
			SkipResultCode(code);
		}

		internal bool IsSkippedResultCode(int code)
		{
			return skipCuteCheckResultCodes.isSkipAll() || skipCuteCheckResultCodes.Contains(code);
		}
	}
}
