// Stand-in for Steamworks.NET (SteamAPI, Callback<T>, MicroTxnAuthorizationResponse_t): no Steam client, so no callback is ever posted and a purchase is never authorized; only a test's own Post call delivers one.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}

		public override string ToString()
		{
			return m_AppId.ToString();
		}
	}

	public struct MicroTxnAuthorizationResponse_t
	{
		public AppId_t m_unAppID;
		public ulong m_ulOrderID;
		public byte m_bAuthorized;
	}

	public sealed class Callback<T> where T : struct
	{
		public delegate void DispatchDelegate(T param);

		private readonly DispatchDelegate func;

		private Callback(DispatchDelegate func)
		{
			this.func = func;
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> callback = new Callback<T>(func);
			SteamAPI.Register(typeof(T), p => callback.func((T)p));
			return callback;
		}
	}

	public static class SteamAPI
	{
		private static readonly Dictionary<Type, List<Action<object>>> handlers = new Dictionary<Type, List<Action<object>>>();
		private static readonly Queue<object> pending = new Queue<object>();

		internal static void Register(Type type, Action<object> handler)
		{
			List<Action<object>> list;
			if (!handlers.TryGetValue(type, out list)) handlers[type] = list = new List<Action<object>>();
			list.Add(handler);
		}

		/// <summary>Delivers the queued callbacks to their registered handlers.</summary>
		public static void RunCallbacks()
		{
			while (pending.Count > 0)
			{
				object param = pending.Dequeue();
				List<Action<object>> list;
				if (!handlers.TryGetValue(param.GetType(), out list)) continue;
				foreach (Action<object> handler in list.ToArray()) handler(param);
			}
		}
	}
}
