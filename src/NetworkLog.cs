/*
 * Immutable network log entry that holds a level, a message and the UTC time of creation.
 */
using System;

/// <summary>
/// 通信ログ
/// </summary>
public class NetworkLog
{
    private const string FORMAT = "{0}:[{1}]{2}";

    public LogLevel Level { get; }

    public string Message { get; }

    public DateTime Time { get; }

    public NetworkLog(LogLevel level, string message)
    {
        Level = level;
        Message = message;
        Time = DateTime.UtcNow;
    }

    /// <summary>
    /// Formats as time:[Level]message, with the time rendered in the current culture.
    /// </summary>
    public override string ToString()
    {
        return string.Format(FORMAT, Time, Level.ToString(), Message);
    }

    public enum LogLevel
    {
        Info,
        Warning,
        Error,
    }
}
