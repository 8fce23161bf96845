using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 文字列やリストが null でも空でもないかを確かめる拡張
/// </summary>
public static class NullOrEmptyExtension
{
	/// <summary>null でも空文字列でもないか</summary>
	public static bool IsNotNullOrEmpty(this string text)
	{
		return !string.IsNullOrEmpty(text);
	}

	/// <summary>null でも要素なしでもないか</summary>
	public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> collection)
	{
		return collection != null && collection.Any();
	}
}
