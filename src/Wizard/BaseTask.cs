using System.Collections.Generic;
using Cute;
using LitJson;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// A request to one of the game's own APIs: its path comes from ApiType.ApiList[type], and the
	/// common header (result code, server time, maintenance list) is read here before the task
	/// reads its data.
	/// </summary>
	public class BaseTask : NetworkTask
	{
		protected const string data_str = "data";
		protected const string data_headers_str = "data_headers";
		protected const string rewards_str = "rewards";

		/// <summary>
		/// Result codes as tasks compare them.
		/// </summary>
		public enum Result
		{
			Success = 1,
		}

		public static class eErrorCode
		{
			public const int NORMAL = 1;
		}

		//! The result code of a successful answer, under the names the tasks use.
		protected const int eERRCODE_SUCCESS = 1;

		public static class ReturnCode
		{
			public const int OK = 1;
		}

		public static class ReturnCodeDef
		{
			public const int Success = 1;
		}

		//! The server's answer to a finish sent for a battle it has already closed.
		public const int RESULT_CODE_BATTLE_ALREADY_FINISHED = 3001;

		/// <summary>
		/// A finish answered "already finished" leaves nothing to resume: the battle's recovery
		/// file is deleted. Other codes keep it, so the battle can still be resumed.
		/// </summary>
		protected void DeleteRecoveryFileIfBattleAlreadyEnded(int resultCode)
		{
			if (resultCode == RESULT_CODE_BATTLE_ALREADY_FINISHED)
			{
				Wizard.Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
			}
		}

		protected ApiType.Type type;

		/// <summary>
		/// Server time of the last answer any task read, in unix seconds.
		/// </summary>
		public static double ServerTime { get; private set; }

		public override string Url
		{
			get { return string.Format("{0}{1}", CustomPreference.GetApplicationServerURL(), ApiType.ApiList[type]); }
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			JsonData headers = ResponseData[data_headers_str];
			if (headers.Keys.Contains("servertime"))
			{
				ServerTime = headers["servertime"].ToDouble();
				PlayerStaticData.UserTime.SetServerTime(ServerTime);
			}
			if (headers.Keys.Contains("maintenance_list") && headers["maintenance_list"].IsArray)
			{
				Data.UpdateMaintenance(headers["maintenance_list"]);
			}
			return ret;
		}

		/// <summary>True once the server answered the request with the success code.</summary>
		public bool isServerResultCodeOK()
		{
			return ResponseData != null && resultCode == NetworkManager.RESULT_CODE_SUCCESS;
		}

		/// <summary>
		/// True when the answer carries a non-empty "data" object.
		/// </summary>
		protected bool IsResponseDataExist(JsonData response)
		{
			if (response == null || !response.IsObject || !response.Keys.Contains(data_str))
			{
				return false;
			}
			JsonData data = response[data_str];
			return data != null && (data.IsObject || data.IsArray) && data.Count > 0;
		}

		/// <summary>
		/// Shared failure handler for callers that pass no own: the request failed before the
		/// server answered (NetworkManager already showed the retry dialog if asked to).
		/// </summary>
		public static void OnRequestFailed(ResultCode result)
		{
			LocalLog.AccumulateTraceLog("RequestFailed:" + result);
			Debug.LogWarning("Request failed: " + result);
		}

		/// <summary>
		/// Shared handler for an error result code from the server (NetworkManager already showed
		/// its dialog if asked to): writes the code to the trace log. A refusal leaves the player on
		/// the screen (its dialog only closes), so the loading cover the caller opened for the
		/// request goes.
		/// </summary>
		public static void OnFailedErrorCode(int code)
		{
			LocalLog.AccumulateTraceLog("ErrorCode:" + code);
			Debug.LogWarning("Server error " + code);
			if (NetworkDefine.IsCloseOnlyDialogError(code) && UIManager.GetInstance() != null)
			{
				UIManager.GetInstance().closeInSceneLoading(true);
			}
		}
	}
}
