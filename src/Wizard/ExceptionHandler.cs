/*
 * Hooks Unity's log callback at startup and passes only exceptions and asserts to
 * LocalLog.AccumulateTraceLog, folding identical repeats into a count.
 */
using UnityEngine;

namespace Wizard
{
	public class ExceptionHandler
	{
		/// <summary>
		/// 10,000,000 ticks is one second.
		/// </summary>
		private const long SAME_LOG_INTERVAL_TICKS = 10000000;	// 100ns

		private static long _lastLogTimeTicks = System.DateTime.Now.Ticks;
		private static string _lastCondtion = null;
		private static string _lastStackTrace = null;
		private static int _sameLogCount = 0;

		[RuntimeInitializeOnLoadMethod]
		public static void Init()
		{
			Application.logMessageReceived += LogCallbackHandler;
		}

		public static void LogCallbackHandler(string condition, string stackTrace, LogType type)
		{
			if (type != LogType.Exception && type != LogType.Assert)
				return;

			long currentTimeTicks = System.DateTime.Now.Ticks;
			// Timing is measured from the last forwarded entry, so a steady stream of one error
			// still gets forwarded once per second.
			if (condition == _lastCondtion && stackTrace == _lastStackTrace && currentTimeTicks - _lastLogTimeTicks < SAME_LOG_INTERVAL_TICKS)
			{
				_sameLogCount++;
				return;
			}
			// The repeat count prefixes only the next forwarded entry, so repeats stay unreported
			// until another log arrives.
			LocalLog.AccumulateTraceLog(string.Format("{0}{1}\n{2} stack {3}" , (_sameLogCount > 0 ? string.Format("same log : {0}\n", _sameLogCount) : string.Empty) , type , condition , stackTrace));
			_lastLogTimeTicks = currentTimeTicks;
			_lastCondtion = condition;
			_lastStackTrace = stackTrace;
			_sameLogCount = 0;
		}
		
	}
}
