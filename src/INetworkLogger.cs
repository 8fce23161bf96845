/*
 * Takes info, warning and error text, can be cleared, and enumerates its entries covariantly as T.
 */
using System.Collections;
using System.Collections.Generic;

public interface INetworkLogger<out T> : IEnumerable<T>, IEnumerable
{
	void LogInfo(string text);

	void LogWarning(string text);

	void LogError(string text);

	void ClearLog();
}
