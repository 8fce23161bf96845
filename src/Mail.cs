using Wizard;

/// <summary>
/// The present box's helpers that its items use.
/// </summary>
public class Mail
{
	/// <summary>
	/// The time left until a present's receive limit (server time "yyyy-MM-dd HH:mm:ss"), in its
	/// largest unit, counted from the server's clock now.
	/// </summary>
	public static string GetTimeLeft(string limitTime)
	{
		double now = ConvertTime.DateTimeToUnixTime(PlayerStaticData.UserTime.GetNowTime());
		return new RemainTime(limitTime, now).GetShowText();
	}
}
