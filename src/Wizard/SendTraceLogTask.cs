/*
 * Sends client trace logs to the server. The constructor picks the endpoint from the log type, and
 * three SetParameter overloads build parameter objects holding one, two or three log strings.
 * Parse adds nothing to the base result.
 */
using System;

namespace Wizard
{
	/// <summary>
	/// 「ログ送信して終了」作成用タスク(クライアントクラッシュのフック用)
	/// </summary>
	public class SendTraceLogTask : BaseTask
	{	
		public SendTraceLogTask(LocalLog.TRACELOG_TYPE logType)
		{
			// A log type outside these three cases leaves type unchanged.
			switch(logType)
			{
			case LocalLog.TRACELOG_TYPE.TRACE_ALL_LOG:
				type =  ApiType.Type.SendAllTraceLog;
				break;
 			case LocalLog.TRACELOG_TYPE.TRACE_LOG:
				type =  ApiType.Type.SendTraceLog;
				break;
			case LocalLog.TRACELOG_TYPE.TRACE_LAST_LOG:
				type =  ApiType.Type.SendLastTraceLog;
				break;
			}
		}
		/// <summary>
		/// Only the log field is sent; the value passed as last_log travels under that name.
		/// </summary>
		public void SetParameter(string last_log)
		{
			var data = new SendTraceLastLogParam();
			data.log = last_log;
			
			Params = data;
		}
		/// <summary>
		/// Each overload replaces any earlier Params.
		/// </summary>
		public void SetParameter(string log,string setting_log)
		{
			var data = new SendTraceLogParam();
			data.log = log;
			data.setting_log = setting_log;
			
			Params = data;
		}
		public void SetParameter(string log , string last_log, string setting_log)
		{
			var data = new SendAllTraceLogParam();
			data.log = log;
			data.last_log = last_log;
			data.setting_log = setting_log;
			
			Params = data;
		}

		protected override int Parse()
		{
			int returnCode = base.Parse ();

			return returnCode;
		}
		
		public class SendTraceLastLogParam : BaseParam
		{
			public string log;
		}
		
		/// <summary>
		/// Both derived params inherit log; SendAllTraceLogParam declares last_log and setting_log
		/// itself.
		/// </summary>
		public class SendTraceLogParam : SendTraceLastLogParam
		{
			public string setting_log;
		}
		public class SendAllTraceLogParam : SendTraceLastLogParam
		{
			public string last_log;
			public string setting_log;
		}
	}
}
