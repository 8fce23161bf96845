/*
 * Logger that discards every call, for when network logging is off. Enumerating it yields no
 * entries, and ClearLog does nothing.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// NetworkLogの空実装
/// 記録しないとき用
/// </summary>
public class NetworkNullLogger: INetworkLogger<NetworkLog>
{
    public void LogInfo(string text)
    {
    }

    public void LogError(string text)
    {
    }

    public void LogWarning(string text)
    {
    }

    public void ClearLog()
    {
    }

    public IEnumerator<NetworkLog> GetEnumerator()
    {
        yield break;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
