using System;

namespace Wizard
{
	/// <summary>
	/// The period of a mission campaign as an answer sends it (mission_schedule).
	/// </summary>
	public class MissionSchedule
	{
		public DateTime BeginTime { get; private set; }
		public DateTime EndTime { get; private set; }

		public MissionSchedule(DateTime beginTime, DateTime endTime)
		{
			BeginTime = beginTime;
			EndTime = endTime;
		}
	}
}
