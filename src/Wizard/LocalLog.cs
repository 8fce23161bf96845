using System;
using System.Collections.Generic;
using System.Text;
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The client's trace logs: lines kept in memory (the trace log, the recent "last" log, the
	/// settings, the battle connection logs) and sent to the server with SendTraceLogTask when the
	/// player reports a problem or a battle ends badly.
	/// </summary>
	public static partial class LocalLog
	{
		public enum TRACELOG_TYPE
		{
			TRACE_LOG,
			TRACE_LAST_LOG,
			TRACE_ALL_LOG,
		}

		/// <summary>
		/// Kinds of result checks written by RecordCheckLog.
		/// </summary>
		public enum RecordType
		{
			CERBERUS,
			HADES,
		}

		/// <summary>
		/// The last log keeps only this many lines, the oldest dropped first.
		/// </summary>
		private const int LAST_LOG_MAX_LINES = 200;

		private const string LAST_LOG_KEY = "LocalLog.LastLogKey";

		internal static readonly StringBuilder traceLog = new StringBuilder();
		private static readonly LinkedList<string> lastTraceLog = new LinkedList<string>();
		internal static readonly StringBuilder settingLog = new StringBuilder();
		private static readonly StringBuilder gungnirLog = new StringBuilder();
		private static readonly StringBuilder roomCreateLog = new StringBuilder();
		private static readonly StringBuilder disconnectLog = new StringBuilder();
		private static readonly StringBuilder socketFrameLog = new StringBuilder();
		private static readonly StringBuilder loadResourceLog = new StringBuilder();
		private static int lastTraceLogTurn;

		public static bool _isSendGungnirLog;
		public static bool _isSendSocketFrameLog;

		private static string Stamp(string text)
		{
			return DateTime.Now.ToString("HH:mm:ss.fff") + " " + text;
		}

		public static void AccumulateTraceLog(string text)
		{
			traceLog.AppendLine(Stamp(text));
		}

		public static void AccumulateLastTraceLog(string text)
		{
			string line = lastTraceLogTurn > 0 ? "T" + lastTraceLogTurn + " " + Stamp(text) : Stamp(text);
			lastTraceLog.AddLast(line);
			while (lastTraceLog.Count > LAST_LOG_MAX_LINES)
			{
				lastTraceLog.RemoveFirst();
			}
		}

		/// <summary>
		/// Moves the last log into the trace log and starts it again.
		/// </summary>
		public static void SubmitAccumulateLastTraceLog()
		{
			foreach (string line in lastTraceLog)
			{
				traceLog.AppendLine(line);
			}
			lastTraceLog.Clear();
		}

		public static void SetLastTraceLogTurn(int turn)
		{
			lastTraceLogTurn = turn;
		}

		/// <summary>
		/// Writes the current option settings into the settings log.
		/// </summary>
		public static void AccumulateSettingLog()
		{
			settingLog.AppendLine(Stamp("Screen:" + Screen.width + "x" + Screen.height));
		}

		public static void AddGungnirLog(string text)
		{
			gungnirLog.AppendLine(Stamp(text));
		}

		public static void AddRoomCreateLog(string text)
		{
			roomCreateLog.AppendLine(Stamp(text));
		}

		/// <summary>
		/// Copies the room creation log into the trace log.
		/// </summary>
		public static void AccumulateTraceLogAddRoomCreateLog()
		{
			traceLog.Append(roomCreateLog.ToString());
		}

		public static string GetLoadResourceLog()
		{
			return loadResourceLog.ToString();
		}

		public static void InitGungnirLog()
		{
			gungnirLog.Clear();
			_isSendGungnirLog = false;
		}

		public static void InitDisconnectLog()
		{
			disconnectLog.Clear();
		}

		public static void InitSocketFrameLog()
		{
			socketFrameLog.Clear();
			_isSendSocketFrameLog = false;
		}

		/// <summary>
		/// Writes the outcome of a battle check (win or not) into the trace log.
		/// </summary>
		public static void RecordCheckLog(RecordType type, bool isWin)
		{
			AccumulateTraceLog(type + ":" + (isWin ? "WIN" : "LOSE"));
		}

		public static void RecordMemoryOnLastTurnLog()
		{
			AccumulateLastTraceLog("Memory:" + GC.GetTotalMemory(false));
		}

		/// <summary>
		/// When loading stopped with resources still logged, keeps that log in the trace log.
		/// </summary>
		public static void RecordFreezeLogIfLoadErrorOccured()
		{
			if (loadResourceLog.Length > 0)
			{
				traceLog.Append(loadResourceLog.ToString());
				loadResourceLog.Clear();
			}
		}

		public static void ClearTraceLog()
		{
			traceLog.Clear();
		}

		public static void ClearLastLogKey()
		{
			PlayerPrefs.DeleteKey(LAST_LOG_KEY);
		}

		public static void ClearAllLog()
		{
			traceLog.Clear();
			lastTraceLog.Clear();
			settingLog.Clear();
			gungnirLog.Clear();
			roomCreateLog.Clear();
			disconnectLog.Clear();
			socketFrameLog.Clear();
			loadResourceLog.Clear();
			lastTraceLogTurn = 0;
		}

		internal static string LastTraceLogText()
		{
			return string.Join("\n", lastTraceLog) + "\n" + gungnirLog + disconnectLog + socketFrameLog;
		}
	}
}
