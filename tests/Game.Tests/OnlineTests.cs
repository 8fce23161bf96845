using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BestHTTP.SocketIO;
using Cute;
using GameServer;
using MessagePack;
using PlatformSupport.Collections.ObjectModel;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Online play over the realtime server stand-in, with messages made and numbered as the
	/// program's RealTimeNetworkAgent makes them (CryptAES, MessagePack, NetworkBattleDefine's
	/// names, StockEmitMgr's pubSeq), and the matching, room and chat answers the HTTP side gives.
	/// Not yet here: the same run through the program's Matching, RealTimeNetworkAgent, network
	/// battle manager and room controllers (Player, PlayerController), which wait on GameMgr,
	/// UIManager, DialogBase, BaseTask and RoomConnectController entering the build.
	/// </summary>
	[Collection("PlayerPrefs")]
	public class OnlineTests : IDisposable
	{
		private readonly RealtimeServer node = new RealtimeServer();

		public OnlineTests()
		{
			node.Start(Server.FreePort());
			CustomPreference.SetNodeServerURL(node.Url);
		}

		public void Dispose()
		{
			node.Stop();
			CustomPreference.SetNodeServerURL("");
		}

		/// <summary>One client: the agent's socket options, queue of unacked messages and what it received.</summary>
		private class NodeClient
		{
			public readonly SocketManager Manager;
			public readonly StockEmitMgr Emits = new StockEmitMgr(RealtimeServer.SEND_SEQ);
			public readonly List<Dictionary<string, object>> Received = new List<Dictionary<string, object>>();
			public readonly int ViewerId;
			public bool Connected;

			public NodeClient(int viewerId, string battleId)
			{
				ViewerId = viewerId;
				SocketOptions options = new SocketOptions();
				options.ConnectWith = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket;
				options.AdditionalQueryParams = new ObservableDictionary<string, string>();
				options.AdditionalQueryParams.Add("BattleId", battleId);
				options.AdditionalQueryParams.Add("viewerId", CryptAES.encryptForNode(viewerId.ToString()));
				Manager = new SocketManager(new Uri(CustomPreference.GetNodeServerURL()), options);
				Manager.Socket.On("connect_socket", (s, p, a) => Connected = true);
				Manager.Socket.On("synchronize", (s, p, a) =>
					Received.Add(MiniJSON.Json.Deserialize(CryptAES.decryptForNode(MessagePackSerializer.Deserialize<string>(p.Attachments[0]))) as Dictionary<string, object>));
			}

			public void Emit(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> info = null)
			{
				info = info ?? new Dictionary<string, object>();
				if (!info.ContainsKey("uri")) info["uri"] = NetworkBattleDefine.NetworkURINames[uri];
				info["viewerId"] = ViewerId;
				info["try"] = 0;
				info[RealtimeServer.SEND_SEQ] = Emits.SequenceNumber + 1;
				Emits.AddSequenceNumber();
				Emits.StockData(info);
				// As the agent: one message in flight; the ack sends the next.
				if (Emits.GetSequenceDataCount() == 1) SendFront();
			}

			private void SendFront()
			{
				Dictionary<string, object> front = Emits.GetStockDataList().FirstOrDefault();
				if (front == null) return;
				byte[] body = MessagePackSerializer.Serialize(CryptAES.encryptForNode(LitJson.JsonMapper.ToJson(front)));
				Manager.Socket.Emit("msg", (s, p, a) =>
				{
					Emits.RemoveSelectData(Emits.GetSelectData(int.Parse(a[0].ToString())));
					SendFront();
				}, body);
			}

			public List<string> Uris()
			{
				return Received.Select(r => r["uri"].ToString()).ToList();
			}
		}

		private static bool Wait(Func<bool> condition)
		{
			return PlayerLoopRunner.RunUntil(() =>
			{
				Thread.Sleep(2);
				return condition();
			}, 2500);
		}

		private NodeClient[] MatchedPair(string battleId, int viewerA = 1001, int viewerB = 1002)
		{
			NodeClient a = new NodeClient(viewerA, battleId);
			NodeClient b = new NodeClient(viewerB, battleId);
			Assert.True(Wait(() => a.Connected && b.Connected));
			a.Emit(NetworkBattleDefine.NetworkBattleURI.InitBattle);
			b.Emit(NetworkBattleDefine.NetworkBattleURI.InitBattle);
			Assert.True(Wait(() => a.Uris().Contains("Matched") && b.Uris().Contains("Matched")));
			a.Emit(NetworkBattleDefine.NetworkBattleURI.Loaded);
			b.Emit(NetworkBattleDefine.NetworkBattleURI.Loaded);
			Assert.True(Wait(() => a.Uris().Contains("BattleStart") && b.Uris().Contains("BattleStart")));
			return new[] { a, b };
		}

		private static int SignUpWithDeck(Server http, string udid, int classId, int cardId)
		{
			System.Text.Json.Nodes.JsonNode answer = System.Text.Json.Nodes.JsonNode.Parse(http.Handle("tool/signup", "{}", udid, null));
			int viewerId = (int)answer["data_headers"]["viewer_id"];
			http.Handle("deck/update", "{\"deck_no\":1,\"class_id\":" + classId + ",\"sleeve_id\":3000011,\"card_id_array\":[" + cardId + "," + cardId + "]}", udid, viewerId.ToString());
			return viewerId;
		}

		[Fact]
		public void TwoClients_MatchAndPlayTheFirstTurns_InOrder()
		{
			// Two users of the game server, each with a deck; the node knows them from it.
			Server http = new Server();
			int a = SignUpWithDeck(http, "udid-a", 1, 100011010);
			int b = SignUpWithDeck(http, "udid-b", 3, 100314010);
			node.UseUsersOf(http);

			// do_matching: the first waits, the second is paired, the first's retry gets the same battle.
			System.Text.Json.Nodes.JsonObject withDeck = new System.Text.Json.Nodes.JsonObject { ["deck_no"] = 1 };
			Assert.Equal(RealtimeServer.MATCHING_WAITING, (int)node.Answer("rotation_rank_battle/do_matching", a, withDeck)["matching_state"]);
			System.Text.Json.Nodes.JsonObject second = node.Answer("rotation_rank_battle/do_matching", b, withDeck.DeepClone().AsObject());
			System.Text.Json.Nodes.JsonObject first = node.Answer("rotation_rank_battle/do_matching", a, withDeck.DeepClone().AsObject());
			Assert.Equal(RealtimeServer.MATCHING_SUCCEEDED, (int)first["matching_state"]);
			Assert.Equal((string)second["battle_id"], (string)first["battle_id"]);
			CustomPreference.SetNodeServerURL((string)first["node_server_url"]);
			NodeClient[] pair = MatchedPair((string)first["battle_id"], a, b);

			// BattleStart: each gets its own deck, the other's class and name, and the same seed.
			Dictionary<string, object> startA = pair[0].Received.Last();
			Dictionary<string, object> startB = pair[1].Received.Last();
			Assert.Equal(100011010L, Convert.ToInt64(((Dictionary<string, object>)((List<object>)startA["selfDeck"])[0])["cardId"]));
			Assert.Equal(3L, Convert.ToInt64(((Dictionary<string, object>)startA["oppoInfo"])["classId"]));
			Assert.Equal(http.GetUser(b).Name, ((Dictionary<string, object>)startA["oppoInfo"])["name"]);
			Assert.Equal(((Dictionary<string, object>)startA["selfInfo"])["seed"], ((Dictionary<string, object>)startB["selfInfo"])["seed"]);
			PlayTheFirstTurns(pair);
		}

		[Fact]
		public void TwoClients_WithoutABattleId_ArePairedByTheNode()
		{
			PlayTheFirstTurns(MatchedPair(""));
		}

		private void PlayTheFirstTurns(NodeClient[] pair)
		{
			NodeClient first = pair.Single(c => Convert.ToInt32(c.Received.Last()["turnState"]) == 0);
			NodeClient second = pair.Single(c => c != first);
			Dictionary<string, object> start = first.Received.Last();
			Assert.Equal(second.ViewerId, Convert.ToInt32(((Dictionary<string, object>)start["oppoInfo"])["viewerId"]));
			Assert.Equal(start["bid"], second.Received.Last()["bid"]);

			first.Emit(NetworkBattleDefine.NetworkBattleURI.TurnStart);
			first.Emit(NetworkBattleDefine.NetworkBattleURI.PlayActions, new Dictionary<string, object> { { "card", 1 } });
			first.Emit(NetworkBattleDefine.NetworkBattleURI.TurnEnd);
			Assert.True(Wait(() => second.Received.Count == 5 && first.Emits.IsEmpty()));
			second.Emit(NetworkBattleDefine.NetworkBattleURI.TurnStart);
			Assert.True(Wait(() => first.Received.Count == 3));

			Assert.Equal(new[] { "TurnStart", "PlayActions", "TurnEnd" }, second.Uris().Skip(2));
			Assert.Equal(new long[] { 1, 2, 3 }, second.Received.Skip(2).Select(r => Convert.ToInt64(r["playSeq"])));
			Assert.Equal("TurnStart", first.Received.Last()["uri"]);
			Assert.Equal(1L, Convert.ToInt64(first.Received.Last()["playSeq"]));
			Assert.Equal(4, node.Relayed(start["bid"].ToString()).Count);
			first.Manager.Close();
			second.Manager.Close();
		}

		[Fact]
		public void Watcher_GetsWhatWasRelayed_ThenTheNextOperations()
		{
			NodeClient[] pair = MatchedPair("200007");
			pair[0].Emit(NetworkBattleDefine.NetworkBattleURI.TurnStart);
			Assert.True(Wait(() => pair[1].Received.Count == 3));
			NodeClient watcher = new NodeClient(2001, "200007");
			Assert.True(Wait(() => watcher.Connected));
			watcher.Emit(NetworkBattleDefine.NetworkBattleURI.Watch);
			Assert.True(Wait(() => watcher.Received.Count == 1));
			Assert.Equal("Resume", watcher.Received[0]["uri"]);
			Assert.Single((List<object>)watcher.Received[0]["resume"]);

			pair[1].Emit(NetworkBattleDefine.NetworkBattleURI.TurnStart);
			Assert.True(Wait(() => watcher.Received.Count == 2));
			Assert.Equal(2L, Convert.ToInt64(watcher.Received[1]["playSeq"]));
			foreach (NodeClient c in pair.Append(watcher)) c.Manager.Close();
		}

		[Fact]
		public void Room_SecondClientEnters_AndTheStampReachesTheOwner()
		{
			System.Text.Json.Nodes.JsonObject room = node.Answer("open_room/create_room", 3001, null);
			System.Text.Json.Nodes.JsonObject entry = node.Answer("open_room/enter_room", 3002, new System.Text.Json.Nodes.JsonObject { ["room_id"] = (string)room["room_id"] });
			Assert.Equal(0, (int)entry["result_reason"]);
			Assert.Equal(3001, (int)entry["oppo_info"]["oppoId"]);
			string battleId = (string)entry["battle_id"];
			Assert.Equal((string)room["battle_id"], battleId);
			Assert.Equal(1, (int)node.Answer("open_room/enter_room", 3002, new System.Text.Json.Nodes.JsonObject { ["room_id"] = "1" })["result_reason"]);

			NodeClient owner = new NodeClient(3001, "");
			NodeClient guest = new NodeClient(3002, "");
			Assert.True(Wait(() => owner.Connected && guest.Connected));
			owner.Emit(NetworkBattleDefine.NetworkBattleURI.None, new Dictionary<string, object> { { "uri", "RoomCreate" }, { "battleId", battleId } });
			Assert.True(Wait(() => owner.Emits.IsEmpty()));
			guest.Emit(NetworkBattleDefine.NetworkBattleURI.None, new Dictionary<string, object> { { "uri", "RoomEntry" }, { "battleId", battleId }, { "isFriend", 0 } });
			Assert.True(Wait(() => owner.Uris().Contains("RoomEntry")));
			Assert.Equal("Player3002", owner.Received[0]["userName"]);
			guest.Emit(NetworkBattleDefine.NetworkBattleURI.ChatStamp, new Dictionary<string, object> { { "stamp", 12 } });
			Assert.True(Wait(() => owner.Uris().Contains("ChatStamp")));
			Assert.Equal(12L, Convert.ToInt64(owner.Received.Last()["stamp"]));
			Assert.Empty(guest.Received);

			// The room's battle: matched once both seats ask for it.
			owner.Emit(NetworkBattleDefine.NetworkBattleURI.InitRoomBattle, new Dictionary<string, object> { { "battleId", battleId } });
			Assert.True(Wait(() => owner.Emits.IsEmpty()));
			Thread.Sleep(100);
			PlayerLoopRunner.RunFrames(3);
			Assert.DoesNotContain("Matched", owner.Uris());
			guest.Emit(NetworkBattleDefine.NetworkBattleURI.InitRoomBattle, new Dictionary<string, object> { { "battleId", battleId } });
			Assert.True(Wait(() => owner.Uris().Contains("Matched") && guest.Uris().Contains("Matched")));
			owner.Manager.Close();
			guest.Manager.Close();

			// The room's chat: the guest writes, the owner's next poll reads it with its writer.
			node.Answer("gathering_chat/post", 3002, new System.Text.Json.Nodes.JsonObject { ["type"] = 0, ["message"] = "gg" });
			System.Text.Json.Nodes.JsonObject page = node.Answer("gathering_chat/messages", 3001, new System.Text.Json.Nodes.JsonObject { ["start_message_id"] = 0, ["direction"] = 1, ["wait_interval"] = 5 });
			Assert.Equal("gg", (string)page["message_list"][0]["message"]);
			Assert.Equal(3002, (int)page["message_list"][0]["viewer_id"]);
			Assert.Equal("Player3002", (string)page["user_list"][0]["name"]);
			Assert.Empty(node.Answer("gathering_chat/messages", 3001, new System.Text.Json.Nodes.JsonObject { ["start_message_id"] = 1, ["direction"] = 2 })["message_list"].AsArray());
		}
	}
}
