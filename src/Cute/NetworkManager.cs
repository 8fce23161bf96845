using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace Cute
{
	/// <summary>
	/// Sends NetworkTasks to the game server over HTTP and calls back: onSuccess when the answer's
	/// result code is 1, onGameServerError with any other code, onFailure when no answer came.
	/// It shows the loading mark and the error dialogs through NetworkUI, and re-sends a failed
	/// request when the player picks "Retry".
	/// </summary>
	public class NetworkManager : MonoBehaviour
	{
		public const int RESULT_CODE_SUCCESS = 1;
		public const int RESULT_CODE_ALL_MAINTENANCE = 101;
		public const int RESULT_CODE_EACH_FUNCTION_MAINTENANCE = 102;
		public const int RESULT_CODE_SESSION_ERROR = 201;
		public const int RESULT_CODE_ACCOUNT_BLOCK = 202;
		public const int RESULT_CODE_ACCOUNT_LIMITED_BLOCK = 203;
		public const int RESULT_CODE_RESOURCE_VERSION_UP = 204;
		public const int RESULT_CODE_NEW_VERSION_AVAILABLE = 214;

		/// <summary>
		/// Transport failures are re-sent this many times before the retry dialog opens.
		/// </summary>
		public const int AUTO_RETRY_MAX = 2;

		public INetworkUI NetworkUI;

		public Certification _certification;

		public bool isConnect { get; private set; }
		public bool isTimeOut { get; private set; }
		public bool isError { get; private set; }

		/// <summary>
		/// Raised by StopConnectCoroutine; a running Connect that sees a newer value drops its
		/// request without calling back.
		/// </summary>
		private int _connectGeneration;

		/// <summary>
		/// The failed request that "Retry" sends again.
		/// </summary>
		private Func<IEnumerator> _lastFailedRequest;

		void Awake()
		{
			Toolbox.NetworkManager = this;
		}

		/// <summary>
		/// Loads the saved account (udid, viewer id) so the next requests carry it.
		/// </summary>
		public void Certification()
		{
			if (_certification == null)
			{
				_certification = new Certification();
			}
			_certification.Load();
		}

		/// <summary>
		/// Waits for the exchange, which runs on this manager: it ends, closes its loading and calls
		/// back even when the object that started it is gone (a dialog closed by its own button).
		/// </summary>
		public IEnumerator Connect(NetworkTask netWorkTask,
			Action<NetworkTask.ResultCode> onSuccess = null,
			Action<NetworkTask.ResultCode> onFailure = null,
			Action<int> onGameServerError = null,
			bool isBlockInput = true,
			bool isSkipMessageUpdateReadTime = false,
			bool isDispErrorDialog = true,
			bool isUseCache = true,
			bool showProgressDialog = false,
			bool isEnableTimerIcon = false,
			bool suppressRetry = false,
			bool isCheckMaintenance = false)
		{
			yield return StartCoroutine(Exchange(netWorkTask, onSuccess, onFailure, onGameServerError, isBlockInput, isSkipMessageUpdateReadTime,
				isDispErrorDialog, isUseCache, showProgressDialog, isEnableTimerIcon, suppressRetry, isCheckMaintenance));
		}

		private IEnumerator Exchange(NetworkTask netWorkTask, Action<NetworkTask.ResultCode> onSuccess, Action<NetworkTask.ResultCode> onFailure,
			Action<int> onGameServerError, bool isBlockInput, bool isSkipMessageUpdateReadTime, bool isDispErrorDialog, bool isUseCache,
			bool showProgressDialog, bool isEnableTimerIcon, bool suppressRetry, bool isCheckMaintenance)
		{
			netWorkTask.CallbackOnSuccess = onSuccess;
			netWorkTask.CallbackOnFailure = onFailure;
			netWorkTask.CallbackOnGameServerError = onGameServerError;

			int generation = _connectGeneration;
			bool showLoading = (isBlockInput || showProgressDialog || isEnableTimerIcon) && NetworkUI != null;
			isConnect = true;
			isTimeOut = false;
			isError = false;
			if (showLoading)
			{
				NetworkUI.StartLoading(!Application.isEditor);
			}

			string body = netWorkTask.GetPostBody();
			UnityWebRequest www = null;
			int tries = 0;
			while (true)
			{
				www = CreateRequest(netWorkTask, body, isUseCache, isSkipMessageUpdateReadTime);
				Wizard.LocalLog.AccumulateLastTraceLog("Connect " + netWorkTask.Url);
				yield return www.SendWebRequest();
				while (!www.isDone)
				{
					yield return null;
				}
				if (generation != _connectGeneration)
				{
					www.Dispose();
					yield break;
				}
				if (string.IsNullOrEmpty(www.error))
				{
					break;
				}
				tries++;
				if (suppressRetry || tries > AUTO_RETRY_MAX)
				{
					break;
				}
				www.Dispose();
			}

			if (showLoading)
			{
				NetworkUI.StopLoading();
			}
			isConnect = false;

			if (!string.IsNullOrEmpty(www.error))
			{
				OnTransportFailure(www, netWorkTask, isDispErrorDialog, suppressRetry,
					() => Connect(netWorkTask, onSuccess, onFailure, onGameServerError, isBlockInput, isSkipMessageUpdateReadTime,
						isDispErrorDialog, isUseCache, showProgressDialog, isEnableTimerIcon, suppressRetry, isCheckMaintenance));
				www.Dispose();
				yield break;
			}

			if (netWorkTask.CallbackOnUnityWebRequestDone != null)
			{
				netWorkTask.CallbackOnUnityWebRequestDone(www);
				www.Dispose();
				yield break;
			}

			string text = www.downloadHandler.text;
			www.Dispose();
			int code = netWorkTask.SetResponse(text);
			ReadSession(netWorkTask);
			if (code == RESULT_CODE_SUCCESS)
			{
				if (onSuccess != null)
				{
					onSuccess(NetworkTask.ResultCode.Success);
				}
				yield break;
			}

			isError = true;
			Wizard.LocalLog.AccumulateTraceLog("ResultCode " + code + " " + netWorkTask.Url);
			bool showDialog = (isDispErrorDialog || (isCheckMaintenance && IsMaintenanceCode(code))) && !netWorkTask.IsSkippedResultCode(code);
			if (showDialog)
			{
				OpenResultCodeDialog(netWorkTask, code);
			}
			if (onGameServerError != null)
			{
				onGameServerError(code);
			}
			isError = false;
		}

		/// <summary>
		/// Chat form: an async request blocks no input; isShowIcon shows the timer icon while it
		/// runs. isDialogClose and isDelayRunningFalse keep the open dialogs and let the request
		/// finish its own clean-up, which the plain form already does.
		/// </summary>
		public IEnumerator Connect(NetworkTask netWorkTask, Action<NetworkTask.ResultCode> onSuccess, Action<NetworkTask.ResultCode> onFailure,
			Action<int> onGameServerError, bool isAsync, bool isDialogClose, bool isShowIcon, bool isDelayRunningFalse)
		{
			return Connect(netWorkTask, onSuccess, onFailure, onGameServerError, isBlockInput: !isAsync, isEnableTimerIcon: isShowIcon);
		}

		/// <summary>
		/// Drops the requests that are under way: they end without calling back.
		/// </summary>
		public void StopConnectCoroutine()
		{
			_connectGeneration++;
			isConnect = false;
			isTimeOut = false;
			isError = false;
			if (NetworkUI != null)
			{
				NetworkUI.StopLoading();
			}
		}

		/// <summary>
		/// "Retry" button of the retry dialog: sends the failed request again.
		/// </summary>
		public void Retry()
		{
			Func<IEnumerator> request = _lastFailedRequest;
			_lastFailedRequest = null;
			isTimeOut = false;
			isError = false;
			if (request != null)
			{
				StartCoroutine(request());
			}
		}

		/// <summary>
		/// "Back to title" button of the error dialogs.
		/// </summary>
		public void ReturnToTitle()
		{
			_lastFailedRequest = null;
			isTimeOut = false;
			isError = false;
			if (NetworkUI != null)
			{
				NetworkUI.SoftwareRest();
			}
		}

		/// <summary>
		/// "Home" button of the error dialogs.
		/// </summary>
		public void GoToMypage()
		{
			_lastFailedRequest = null;
			isError = false;
			if (NetworkUI != null)
			{
				NetworkUI.GoToMypage();
			}
		}

		private UnityWebRequest CreateRequest(NetworkTask task, string body, bool isUseCache, bool isSkipMessageUpdateReadTime)
		{
			UnityWebRequest www = new UnityWebRequest(task.Url, "POST");
			www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
			www.downloadHandler = new DownloadHandlerBuffer();
			www.timeout = task.TimeOutSeconds;
			www.SetRequestHeader("Content-Type", "application/json");
			www.SetRequestHeader("UDID", Cute.Certification.Udid ?? "");
			www.SetRequestHeader("VIEWER-ID", Cute.Certification.ViewerId.ToString());
			www.SetRequestHeader("SID", Cute.Certification.SessionId ?? "");
			if (!isUseCache)
			{
				www.SetRequestHeader("Cache-Control", "no-cache");
			}
			if (isSkipMessageUpdateReadTime)
			{
				www.SetRequestHeader("SKIP-READ-TIME", "1");
			}
			return www;
		}

		/// <summary>
		/// The server hands a new session id in the header; later requests send it.
		/// </summary>
		private void ReadSession(NetworkTask task)
		{
			if (task.ResponseData == null || !task.ResponseData.IsObject || !task.ResponseData.Keys.Contains("data_headers"))
			{
				return;
			}
			LitJson.JsonData headers = task.ResponseData["data_headers"];
			if (headers.IsObject && headers.Keys.Contains("sid") && headers["sid"] != null)
			{
				Cute.Certification.SessionId = headers["sid"].ToString();
			}
		}

		private void OnTransportFailure(UnityWebRequest www, NetworkTask task, bool isDispErrorDialog, bool suppressRetry, Func<IEnumerator> retry)
		{
			isTimeOut = www.error.IndexOf("timed out", StringComparison.OrdinalIgnoreCase) >= 0 || www.error.IndexOf("timeout", StringComparison.OrdinalIgnoreCase) >= 0;
			isError = !isTimeOut;
			Wizard.LocalLog.AccumulateTraceLog("Connect failed " + task.Url + " " + www.error);
			Debug.LogWarning("Connect failed: " + task.Url + " " + www.error);
			bool isSkipPopup = isTimeOut ? task.IsSkipTimeOutPopup : task.IsSkipHttpStatusErrorPopup;
			if (isDispErrorDialog && !suppressRetry && NetworkUI != null && !isSkipPopup)
			{
				// The retry dialog answers with Retry or ReturnToTitle; the caller hears back when
				// the re-sent request ends.
				_lastFailedRequest = retry;
				string code = isTimeOut ? "TIMEOUT" : ((int)www.responseCode).ToString();
				NetworkUI.OpenRetryAndToTitleErrorPopUp(NetworkUI.GetText("Error_0002"), NetworkUI.GetText("System_0011"), code);
				return;
			}
			bool timedOut = isTimeOut;
			isTimeOut = false;
			isError = false;
			if (task.CallbackOnFailure != null)
			{
				task.CallbackOnFailure(timedOut ? NetworkTask.ResultCode.TimeOut : NetworkTask.ResultCode.Error);
			}
		}

		private static bool IsMaintenanceCode(int code)
		{
			return code == RESULT_CODE_ALL_MAINTENANCE || code == RESULT_CODE_EACH_FUNCTION_MAINTENANCE;
		}

		/// <summary>
		/// Picks the dialog for a result code: maintenance, session, account block, versions, then
		/// the codes that only close their dialog, and the rest send the player to the title.
		/// </summary>
		private void OpenResultCodeDialog(NetworkTask task, int code)
		{
			if (NetworkUI == null)
			{
				Debug.LogWarning("Result code " + code + " from " + task.Url);
				return;
			}
			LitJson.JsonData headers = null;
			if (task.ResponseData != null && task.ResponseData.IsObject && task.ResponseData.Keys.Contains("data_headers"))
			{
				headers = task.ResponseData["data_headers"];
			}
			switch (code)
			{
			case RESULT_CODE_ALL_MAINTENANCE:
				NetworkUI.OpenAllMaintenancePopUp(code, HeaderText(headers, "maintenance_end_time"));
				return;
			case RESULT_CODE_EACH_FUNCTION_MAINTENANCE:
				NetworkUI.OpenEachFunctionMaintenancePopUp(code);
				return;
			case RESULT_CODE_SESSION_ERROR:
				NetworkUI.OpenSessionErrorPopUp();
				return;
			case RESULT_CODE_ACCOUNT_BLOCK:
				NetworkUI.OpenAccountBlockErrorPopUp(code);
				return;
			case RESULT_CODE_ACCOUNT_LIMITED_BLOCK:
				NetworkUI.OpenAccountLimitedBlockErrorPopUp(code, HeaderText(headers, "block_end_time"));
				return;
			case RESULT_CODE_RESOURCE_VERSION_UP:
				NetworkUI.OpenResourceVersionUpPopUp();
				return;
			case RESULT_CODE_NEW_VERSION_AVAILABLE:
				NetworkUI.OpenGotoStoreErrorPopup();
				return;
			}
			if (NetworkUI.isCloseDialogGroupError(code))
			{
				NetworkUI.OpenCloseOnlyErrorPopUp(code);
				return;
			}
			string key = code.ToString("0000");
			NetworkUI.OpenGoToTitleErrorPopUp(NetworkUI.GetText("ErrorHeader_" + key), NetworkUI.GetText("Error_" + key), code.ToString());
		}

		private static string HeaderText(LitJson.JsonData headers, string key)
		{
			if (headers == null || !headers.IsObject || !headers.Keys.Contains(key) || headers[key] == null)
			{
				return null;
			}
			return headers[key].ToString();
		}
	}
}
