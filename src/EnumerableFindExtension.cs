using System;
using System.Collections.Generic;

public static class EnumerableFindExtension
{
	/// <summary>
	/// The element with the largest key (the first of equal ones); default when there is none.
	/// </summary>
	public static T FindMax<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) where TKey : IComparable<TKey>
	{
		T result = default(T);
		TKey maxKey = default(TKey);
		bool found = false;
		foreach (var item in source)
		{
			var key = keySelector(item);
			if (!found || key.CompareTo(maxKey) > 0)
			{
				result = item;
				maxKey = key;
				found = true;
			}
		}
		return result;
	}
}
