// Stand-in for BestHTTP's HTTPManager and its update delegator: work that the network threads finish is handed to the main thread and run there once a frame, as BestHTTP does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using BestHTTP.SocketIO;
using UnityEngine;

namespace BestHTTP
{
	public static class HTTPManager
	{
		private static readonly ConcurrentQueue<KeyValuePair<SocketManager, Action>> queue = new ConcurrentQueue<KeyValuePair<SocketManager, Action>>();
		private static readonly HashSet<SocketManager> live = new HashSet<SocketManager>();
		private static HTTPUpdateDelegator delegator;

		internal static void Register(SocketManager manager)
		{
			live.Add(manager);
			if (delegator == null)
			{
				GameObject go = new GameObject("HTTP Update Delegator");
				UnityEngine.Object.DontDestroyOnLoad(go);
				delegator = go.AddComponent<HTTPUpdateDelegator>();
			}
		}

		internal static void Unregister(SocketManager manager)
		{
			live.Remove(manager);
		}

		internal static void Post(SocketManager manager, Action action)
		{
			queue.Enqueue(new KeyValuePair<SocketManager, Action>(manager, action));
		}

		/// <summary>Runs what the network threads finished; the delegator calls it every frame.</summary>
		public static void OnUpdate()
		{
			KeyValuePair<SocketManager, Action> item;
			while (queue.TryDequeue(out item))
			{
				if (live.Contains(item.Key)) item.Value();
			}
		}
	}

	public sealed class HTTPUpdateDelegator : MonoBehaviour
	{
		void Update()
		{
			HTTPManager.OnUpdate();
		}
	}
}
