using System;
using Cute;

namespace Wizard
{
	public static partial class LocalLog
	{
		/// <summary>
		/// Sends the last log, then calls back whatever the result.
		/// </summary>
		public static void SendLastTraceLog(Action callback = null)
		{
			SendTraceLogTask task = new SendTraceLogTask(TRACELOG_TYPE.TRACE_LAST_LOG);
			task.SetParameter(LastTraceLogText());
			Send(task, callback);
		}

		/// <summary>
		/// Sends the trace log with the settings.
		/// </summary>
		public static void SendClientInfoTraceLog(Action callback = null)
		{
			SendTraceLogTask task = new SendTraceLogTask(TRACELOG_TYPE.TRACE_LOG);
			task.SetParameter(traceLog.ToString(), settingLog.ToString());
			Send(task, callback);
		}

		/// <summary>
		/// Sends the trace log, the last log and the settings.
		/// </summary>
		public static void SendAllClientTraceLog(Action callback = null)
		{
			SendTraceLogTask task = new SendTraceLogTask(TRACELOG_TYPE.TRACE_ALL_LOG);
			task.SetParameter(traceLog.ToString(), LastTraceLogText(), settingLog.ToString());
			Send(task, callback);
		}

		private static void Send(SendTraceLogTask task, Action callback)
		{
			NetworkManager manager = Cute.Toolbox.NetworkManager;
			if (manager == null)
			{
				if (callback != null)
				{
					callback();
				}
				return;
			}
			manager.StartCoroutine(manager.Connect(task,
				r => { if (callback != null) callback(); },
				r => { if (callback != null) callback(); },
				code => { if (callback != null) callback(); },
				false, false, false, true));
		}
	}
}
