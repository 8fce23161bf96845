// Stand-in for BestHTTP's Socket.IO client (BestHTTP.SocketIO): a real Socket.IO 2 client (Engine.IO 3 over a WebSocket) whose events, acks and binary attachments reach their handlers on the main thread, once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PlatformSupport.Collections.ObjectModel;

namespace BestHTTP.SocketIO.Transports
{
	public enum TransportTypes
	{
		Polling,
		WebSocket,
	}
}

namespace BestHTTP.SocketIO.Events
{
	public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);

	public delegate void SocketIOAckCallback(Socket socket, Packet originalPacket, params object[] args);
}

namespace BestHTTP.SocketIO
{
	using BestHTTP.SocketIO.Events;
	using BestHTTP.SocketIO.Transports;

	public enum SocketIOEventTypes
	{
		Unknown = -1,
		Connect = 0,
		Disconnect = 1,
		Event = 2,
		Ack = 3,
		Error = 4,
		BinaryEvent = 5,
		BinaryAck = 6,
	}

	public sealed class SocketOptions
	{
		/// <summary>
		/// ConnectWith is ignored in this stub, which always connects by WebSocket; BestHTTP with
		/// Polling starts on HTTP long polling and then upgrades.
		/// </summary>
		public TransportTypes ConnectWith = TransportTypes.Polling;
		public bool AutoConnect = true;
		public ObservableDictionary<string, string> AdditionalQueryParams;
		public TimeSpan Timeout = TimeSpan.FromSeconds(20);
	}

	/// <summary>One Socket.IO packet: its type, id, event name, JSON payload and binary attachments.</summary>
	public sealed class Packet
	{
		public SocketIOEventTypes SocketIOEvent { get; internal set; }
		public int Id { get; internal set; }
		public string Namespace { get; internal set; }
		public string Payload { get; internal set; }
		public string EventName { get; internal set; }
		public List<byte[]> Attachments { get; internal set; }
		internal int AttachmentCount;
		internal object[] Args;

		internal Packet()
		{
			Namespace = "/";
			Attachments = new List<byte[]>();
		}

		/// <summary>Reads "type[attachments-][nsp,][id][json]".</summary>
		internal static Packet Parse(string text)
		{
			Packet p = new Packet();
			int i = 0;
			p.SocketIOEvent = (SocketIOEventTypes)(text[i++] - '0');
			if (p.SocketIOEvent == SocketIOEventTypes.BinaryEvent || p.SocketIOEvent == SocketIOEventTypes.BinaryAck)
			{
				int dash = text.IndexOf('-', i);
				p.AttachmentCount = int.Parse(text.Substring(i, dash - i), CultureInfo.InvariantCulture);
				i = dash + 1;
			}
			if (i < text.Length && text[i] == '/')
			{
				int comma = text.IndexOf(',', i);
				if (comma < 0) comma = text.Length;
				p.Namespace = text.Substring(i, comma - i);
				i = Math.Min(comma + 1, text.Length);
			}
			int idStart = i;
			while (i < text.Length && char.IsDigit(text[i])) i++;
			p.Id = i > idStart ? int.Parse(text.Substring(idStart, i - idStart), CultureInfo.InvariantCulture) : -1;
			p.Payload = text.Substring(i);
			List<object> list = p.Payload.Length > 0 ? MiniJSON.Json.Deserialize(p.Payload) as List<object> : null;
			if (list != null && (p.SocketIOEvent == SocketIOEventTypes.Event || p.SocketIOEvent == SocketIOEventTypes.BinaryEvent) && list.Count > 0)
			{
				p.EventName = list[0] as string;
				list.RemoveAt(0);
			}
			p.Args = list != null ? list.ToArray() : p.Payload.Length > 0 ? new object[] { MiniJSON.Json.Deserialize(p.Payload) ?? p.Payload } : new object[0];
			return p;
		}
	}

	public sealed class Socket
	{
		private readonly Dictionary<string, List<SocketIOCallback>> handlers = new Dictionary<string, List<SocketIOCallback>>();
		private readonly Dictionary<int, SocketIOAckCallback> acks = new Dictionary<int, SocketIOAckCallback>();
		private int nextAckId;

		public SocketManager Manager { get; private set; }
		public string Namespace { get; private set; }
		public string Id { get; internal set; }
		public bool IsOpen { get; internal set; }

		internal Socket(SocketManager manager, string nsp)
		{
			Manager = manager;
			Namespace = nsp;
		}

		public void On(string eventName, SocketIOCallback callback)
		{
			List<SocketIOCallback> list;
			if (!handlers.TryGetValue(eventName, out list)) handlers[eventName] = list = new List<SocketIOCallback>();
			list.Add(callback);
		}

		public void On(SocketIOEventTypes type, SocketIOCallback callback)
		{
			On(NameOf(type), callback);
		}

		public Socket Emit(string eventName, params object[] args)
		{
			return Emit(eventName, null, args);
		}

		/// <summary>byte[] arguments go as binary attachments, in their place a placeholder, as Socket.IO sends them.</summary>
		public Socket Emit(string eventName, SocketIOAckCallback callback, params object[] args)
		{
			List<object> payload = new List<object> { eventName };
			List<byte[]> attachments = new List<byte[]>();
			foreach (object arg in args ?? new object[0])
			{
				byte[] bytes = arg as byte[];
				if (bytes != null)
				{
					Dictionary<string, object> placeholder = new Dictionary<string, object>();
					placeholder["_placeholder"] = true;
					placeholder["num"] = attachments.Count;
					payload.Add(placeholder);
					attachments.Add(bytes);
				}
				else
				{
					payload.Add(arg);
				}
			}
			StringBuilder sb = new StringBuilder();
			sb.Append(attachments.Count > 0 ? (int)SocketIOEventTypes.BinaryEvent : (int)SocketIOEventTypes.Event);
			if (attachments.Count > 0) sb.Append(attachments.Count).Append('-');
			if (Namespace != "/") sb.Append(Namespace).Append(',');
			if (callback != null)
			{
				int id = nextAckId++;
				acks[id] = callback;
				sb.Append(id);
			}
			JsonText.Write(sb, payload);
			Manager.Send(sb.ToString(), attachments);
			return this;
		}

		internal void Dispatch(Packet packet)
		{
			switch (packet.SocketIOEvent)
			{
				case SocketIOEventTypes.Connect:
					IsOpen = true;
					Call(NameOf(SocketIOEventTypes.Connect), packet);
					break;
				case SocketIOEventTypes.Disconnect:
					Disconnected(packet);
					break;
				case SocketIOEventTypes.Error:
					Call(NameOf(SocketIOEventTypes.Error), packet);
					break;
				case SocketIOEventTypes.Ack:
				case SocketIOEventTypes.BinaryAck:
					SocketIOAckCallback ack;
					if (packet.Id >= 0 && acks.TryGetValue(packet.Id, out ack))
					{
						acks.Remove(packet.Id);
						ack(this, packet, packet.Args);
					}
					break;
				default:
					if (packet.EventName != null) Call(packet.EventName, packet);
					break;
			}
		}

		internal void Disconnected(Packet packet)
		{
			if (!IsOpen) return;
			IsOpen = false;
			acks.Clear();
			Call(NameOf(SocketIOEventTypes.Disconnect), packet ?? new Packet { SocketIOEvent = SocketIOEventTypes.Disconnect, Args = new object[0] });
		}

		internal void Failed(string message)
		{
			// The error handlers get the message string as their argument here; BestHTTP hands
			// them an Error object.
			Call(NameOf(SocketIOEventTypes.Error), new Packet { SocketIOEvent = SocketIOEventTypes.Error, Payload = message, Args = new object[] { message } });
		}

		private void Call(string name, Packet packet)
		{
			List<SocketIOCallback> list;
			if (!handlers.TryGetValue(name, out list)) return;
			foreach (SocketIOCallback callback in list.ToArray()) callback(this, packet, packet.Args ?? new object[0]);
		}

		private static string NameOf(SocketIOEventTypes type)
		{
			switch (type)
			{
				case SocketIOEventTypes.Connect: return "connect";
				case SocketIOEventTypes.Disconnect: return "disconnect";
				case SocketIOEventTypes.Error: return "error";
			}
			return type.ToString().ToLowerInvariant();
		}
	}

	/// <summary>
	/// Holds the connection to one Socket.IO server: Open connects in the background and the
	/// root namespace's Socket gets the server's packets on the main thread (HTTPManager.OnUpdate).
	/// </summary>
	public sealed class SocketManager
	{
		public enum States
		{
			Initial,
			Closed,
			Opening,
			Open,
			Paused,
			Reconnecting,
		}

		private readonly Uri uri;
		private ClientWebSocket webSocket;
		private CancellationTokenSource cancel;
		private readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);
		private Packet pendingBinary;
		private object agent;

		public SocketOptions Options { get; private set; }
		public Socket Socket { get; private set; }
		public States State { get; private set; }

		public SocketManager(Uri uri, SocketOptions options)
		{
			this.uri = uri;
			Options = options ?? new SocketOptions();
			Socket = new Socket(this, "/");
			State = States.Initial;
			// Packets reach handlers only on the next update, so handlers set up after this still hear them all.
			if (Options.AutoConnect) Open();
		}

		/// <summary>Keeps the battle agent the game's copy of BestHTTP was given; the transport does not use it.</summary>
		public void SettingRealtimeNetworkAgent(object realTimeNetworkAgent)
		{
			agent = realTimeNetworkAgent;
		}

		public void Open()
		{
			if (State == States.Opening || State == States.Open) return;
			State = States.Opening;
			cancel = new CancellationTokenSource();
			webSocket = new ClientWebSocket();
			HTTPManager.Register(this);
			Task.Run(() => Run(webSocket, cancel.Token));
		}

		public void Close()
		{
			if (State == States.Closed || State == States.Initial) return;
			State = States.Closed;
			ClientWebSocket ws = webSocket;
			CancellationTokenSource c = cancel;
			if (ws != null && ws.State == WebSocketState.Open)
			{
				// Socket.IO disconnect, then Engine.IO close.
				Task.Run(async () =>
				{
					try
					{
						await SendFrame(ws, "41", null);
						await SendFrame(ws, "1", null);
						await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
					}
					catch (Exception) { }
					c.Cancel();
				});
			}
			else if (c != null)
			{
				c.Cancel();
			}
			Socket.Disconnected(null);
			HTTPManager.Unregister(this);
		}

		internal void Send(string socketIOPacket, List<byte[]> attachments)
		{
			ClientWebSocket ws = webSocket;
			if (State != States.Open || ws == null) return;
			// Packets go out one after another, each with its attachments right behind it.
			lock (sendOrder)
			{
				sendChain = sendChain.ContinueWith(async _ =>
				{
					try
					{
						await SendFrame(ws, "4" + socketIOPacket, null);
						foreach (byte[] a in attachments) await SendFrame(ws, null, a);
					}
					catch (Exception e)
					{
						HTTPManager.Post(this, () => Lost(e.Message));
					}
				}).Unwrap();
			}
		}

		private readonly object sendOrder = new object();
		private Task sendChain = Task.CompletedTask;

		private async Task SendFrame(ClientWebSocket ws, string text, byte[] binary)
		{
			await sendLock.WaitAsync();
			try
			{
				if (text != null)
				{
					await ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);
				}
				else
				{
					// Engine.IO 3 marks a binary message with a leading 4.
					byte[] frame = new byte[binary.Length + 1];
					frame[0] = 4;
					Buffer.BlockCopy(binary, 0, frame, 1, binary.Length);
					await ws.SendAsync(new ArraySegment<byte>(frame), WebSocketMessageType.Binary, true, CancellationToken.None);
				}
			}
			finally
			{
				sendLock.Release();
			}
		}

		private Uri EngineUri()
		{
			UriBuilder b = new UriBuilder(uri);
			b.Scheme = uri.Scheme == "https" || uri.Scheme == "wss" ? "wss" : "ws";
			if (b.Path == "" || b.Path == "/") b.Path = "/socket.io/";
			StringBuilder q = new StringBuilder("EIO=3&transport=websocket");
			if (Options.AdditionalQueryParams != null)
			{
				foreach (KeyValuePair<string, string> kv in Options.AdditionalQueryParams)
				{
					q.Append('&').Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value ?? ""));
				}
			}
			b.Query = q.ToString();
			return b.Uri;
		}

		private async Task Run(ClientWebSocket ws, CancellationToken token)
		{
			try
			{
				using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(token))
				{
					timeout.CancelAfter(Options.Timeout);
					await ws.ConnectAsync(EngineUri(), timeout.Token);
				}
				byte[] buffer = new byte[64 * 1024];
				while (!token.IsCancellationRequested)
				{
					List<byte> message = new List<byte>();
					WebSocketReceiveResult r;
					do
					{
						r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), token);
						if (r.MessageType == WebSocketMessageType.Close) throw new WebSocketException("Closed by the server.");
						for (int i = 0; i < r.Count; i++) message.Add(buffer[i]);
					}
					while (!r.EndOfMessage);
					byte[] data = message.ToArray();
					if (r.MessageType == WebSocketMessageType.Binary)
					{
						byte[] attachment = new byte[Math.Max(0, data.Length - 1)];
						Buffer.BlockCopy(data, 1, attachment, 0, attachment.Length);
						HTTPManager.Post(this, () => OnBinary(attachment));
					}
					else
					{
						string text = Encoding.UTF8.GetString(data);
						if (text.Length > 0 && text[0] == '0') StartPing(ws, text.Substring(1), token);
						HTTPManager.Post(this, () => OnText(text));
					}
				}
			}
			catch (Exception e)
			{
				if (!token.IsCancellationRequested) HTTPManager.Post(this, () => Lost(e.Message));
			}
		}

		/// <summary>Engine.IO 3: the client pings every pingInterval ms.</summary>
		private void StartPing(ClientWebSocket ws, string handshake, CancellationToken token)
		{
			Dictionary<string, object> info = MiniJSON.Json.Deserialize(handshake) as Dictionary<string, object>;
			int interval = info != null && info.ContainsKey("pingInterval") ? Convert.ToInt32(info["pingInterval"], CultureInfo.InvariantCulture) : 25000;
			// Pongs are not awaited in this stub, so a server that stops answering is noticed only
			// when the WebSocket itself fails; BestHTTP drops the connection once no pong arrives
			// within the handshake's pingTimeout.
			Task.Run(async () =>
			{
				try
				{
					while (!token.IsCancellationRequested && ws.State == WebSocketState.Open)
					{
						await Task.Delay(interval, token);
						await SendFrame(ws, "2", null);
					}
				}
				catch (Exception) { }
			});
		}

		private void OnText(string text)
		{
			if (State == States.Closed) return;
			switch (text[0])
			{
				case '0':
					Dictionary<string, object> info = MiniJSON.Json.Deserialize(text.Substring(1)) as Dictionary<string, object>;
					Socket.Id = info != null && info.ContainsKey("sid") ? info["sid"] as string : null;
					break;
				case '1':
					Lost("Closed by the server.");
					break;
				case '4':
					Packet packet = Packet.Parse(text.Substring(1));
					// Packets of other namespaces are dropped: this stub serves only the root
					// namespace's Socket, while BestHTTP can open sockets for other namespaces.
					if (packet.Namespace != "/") return;
					if (packet.SocketIOEvent == SocketIOEventTypes.Connect) State = States.Open;
					if (packet.AttachmentCount > 0)
					{
						pendingBinary = packet;
						return;
					}
					Socket.Dispatch(packet);
					break;
			}
		}

		private void OnBinary(byte[] attachment)
		{
			if (State == States.Closed || pendingBinary == null) return;
			pendingBinary.Attachments.Add(attachment);
			if (pendingBinary.Attachments.Count < pendingBinary.AttachmentCount) return;
			Packet packet = pendingBinary;
			pendingBinary = null;
			Socket.Dispatch(packet);
		}

		/// <summary>
		/// A lost connection stays closed in this stub and Reconnecting is never entered; BestHTTP
		/// by default tries to reconnect.
		/// </summary>
		private void Lost(string message)
		{
			if (State == States.Closed) return;
			bool wasOpen = State == States.Open;
			State = States.Closed;
			HTTPManager.Unregister(this);
			if (!wasOpen) Socket.Failed(message);
			Socket.Disconnected(null);
		}
	}

	/// <summary>Writes the JSON of an emit's arguments.</summary>
	internal static class JsonText
	{
		public static void Write(StringBuilder sb, object value)
		{
			if (value == null) { sb.Append("null"); return; }
			string s = value as string;
			if (s != null) { WriteString(sb, s); return; }
			if (value is bool) { sb.Append((bool)value ? "true" : "false"); return; }
			IDictionary dict = value as IDictionary;
			if (dict != null)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in dict)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteString(sb, e.Key.ToString());
					sb.Append(':');
					Write(sb, e.Value);
				}
				sb.Append('}');
				return;
			}
			IEnumerable list = value as IEnumerable;
			if (list != null)
			{
				sb.Append('[');
				bool first = true;
				foreach (object o in list)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, o);
				}
				sb.Append(']');
				return;
			}
			if (value is IFormattable) { sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture)); return; }
			WriteString(sb, value.ToString());
		}

		private static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
