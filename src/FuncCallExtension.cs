using System;
using System.Collections.Generic;

public static class FuncCallExtension
{
	/// <summary>
	/// Calls every function a (multicast) delegate holds and gives each one's result, in the
	/// order they were added; none for a null delegate.
	/// </summary>
	public static List<T> GetAllFuncCallResults<T>(this Func<T> func)
	{
		var results = new List<T>();
		if (func == null)
		{
			return results;
		}
		foreach (Func<T> f in func.GetInvocationList())
		{
			results.Add(f());
		}
		return results;
	}
}
