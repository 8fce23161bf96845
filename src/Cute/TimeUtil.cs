using System;

namespace Cute
{
	/// <summary>
	/// 時刻の共通処理
	/// </summary>
	public static class TimeUtil
	{
		private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// 端末の時計の設定に左右されない現在時刻 (UTC)
		/// </summary>
		public static DateTime GetAbsoluteTime()
		{
			return DateTime.UtcNow;
		}

		/// <summary>
		/// from から to までの経過秒数
		/// </summary>
		public static float GetElapsedTime(DateTime from, DateTime to)
		{
			return (float)(to - from).TotalSeconds;
		}

		/// <summary>
		/// UNIX時間 (マイクロ秒) を UTC の時刻にする
		/// </summary>
		public static DateTime MicroTimeToFromUnixTime(long microTime)
		{
			return UNIX_EPOCH.AddTicks(microTime * (TimeSpan.TicksPerMillisecond / 1000));
		}
	}
}
