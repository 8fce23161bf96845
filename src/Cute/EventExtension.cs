using System;

namespace Cute
{
	/// <summary>
	/// Raises an event only when it has a handler, so optional callbacks may stay null.
	/// Plain static calls (Cute.EventExtension.Call(handler, ...)), not extension methods, so they
	/// do not compete with ActionExtension's.
	/// </summary>
	public static class EventExtension
	{
		public static void Call(Action action)
		{
			if (action != null)
			{
				action();
			}
		}

		public static void Call<T>(Action<T> action, T arg)
		{
			if (action != null)
			{
				action(arg);
			}
		}

		/// <summary>Calls the function when it is set; without one the result is the type's default.</summary>
		public static TResult Call<T, TResult>(Func<T, TResult> func, T arg)
		{
			return func != null ? func(arg) : default(TResult);
		}

		public static void Call<T1, T2, T3, T4, T5, T6>(Action<T1, T2, T3, T4, T5, T6> action, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5, T6 arg6)
		{
			if (action != null)
			{
				action(arg1, arg2, arg3, arg4, arg5, arg6);
			}
		}
	}
}
