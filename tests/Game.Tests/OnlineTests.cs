using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Cute;
using UnityEngine;
using Wizard;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Online play against the server stand-in with two clients of the program in one process:
    /// each client is the program loaded in its own assembly load context, so each has its own
    /// engine, statics (Toolbox, GameMgr, the realtime agent, the battle) and player data. The
    /// test steps both player loops in turn.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class OnlineTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly string _dataDir = Path.Combine(Path.GetTempPath(), "online-tests-" + Guid.NewGuid().ToString("N"));

        public OnlineTests()
        {
            int port = GameServer.Server.FreePort();
            _server.Realtime = new GameServer.RealtimeServer();
            _server.Realtime.UseUsersOf(_server);
            _server.Realtime.Start(GameServer.Server.FreePort());
            _server.Start(port);
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            _server.Stop();
            _server.Realtime.Stop();
            try { Directory.Delete(_dataDir, true); } catch (IOException) { }
        }

        /// <summary>The program (Game, its stand-ins and this test assembly's client) loaded apart.</summary>
        private sealed class ClientContext : AssemblyLoadContext
        {
            private static readonly string[] Own = { "Game", "Stubs", "Game.Tests", "LitJson", "MessagePack" };

            public ClientContext(string name) : base(name) { }

            protected override Assembly Load(AssemblyName name)
            {
                return Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
            }
        }

        private dynamic NewClient(string name)
        {
            var context = new ClientContext(name);
            var type = context.LoadFromAssemblyPath(typeof(OnlineClient).Assembly.Location).GetType(typeof(OnlineClient).FullName);
            dynamic client = Activator.CreateInstance(type, Path.Combine(_dataDir, name), SrcResources());
            _clients.Add(client);
            return client;
        }

        private static string SrcResources()
        {
            var dir = AppContext.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
                dir = Path.GetDirectoryName(dir);
            Assert.NotNull(dir);
            return Path.Combine(dir, "src", "Resources");
        }

        private readonly List<dynamic> _clients = new List<dynamic>();

        private void StepUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 20000)
            {
                foreach (var c in _clients)
                    c.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out: " + string.Join(" | ", _clients.Select(c => (string)c.State)));
        }

        [Fact]
        public void TwoClientsMatchAndPlayTheFirstTurnsOfANetworkBattle()
        {
            dynamic a = NewClient("a"), b = NewClient("b");
            a.Login();
            b.Login();
            StepUntil(() => a.IsLoggedIn && b.IsLoggedIn);

            // Both ask the server to match with a shipped deck; the second is paired with the first.
            a.StartMatching(1100);
            StepUntil(() => a.MatchingState == 3003);
            b.StartMatching(1101);
            StepUntil(() => a.IsBattleStarted && b.IsBattleStarted);
            Assert.Equal(a.BattleId, b.BattleId);
            Assert.Equal(b.ViewerId, a.OpponentViewerId);
            Assert.Equal(a.ViewerId, b.OpponentViewerId);
            // One goes first (the first on the node); both battles hold the two decks.
            Assert.NotEqual((bool)a.IsFirst, (bool)b.IsFirst);
            Assert.Equal(1, a.PlayerClan);
            Assert.Equal(2, a.EnemyClan);
            Assert.Equal(2, b.PlayerClan);
            Assert.Equal(1, b.EnemyClan);
            dynamic first = a.IsFirst ? a : b, second = a.IsFirst ? b : a;

            // Turn after turn: the player whose turn it is plays a follower when its play points
            // allow; the card reaches the other's board as the enemy's. The turn end hands the
            // turn over on both sides. Until both have played (the hands are drawn at random).
            var plays = new Dictionary<object, int> { { first, 0 }, { second, 0 } };
            int turn = 0;
            while (turn < 4 || plays[first] == 0 || plays[second] == 0)
            {
                turn++;
                Assert.True(turn <= 16);
                dynamic active = turn % 2 == 1 ? first : second, other = turn % 2 == 1 ? second : first;
                int played = active.PlayFirstPlayableCard();
                if (played != 0)
                {
                    StepUntil(() => other.EnemyInPlayIds.Contains(played));
                    Assert.Contains(played, (List<int>)active.PlayerInPlayIds);
                    plays[active]++;
                }
                active.EndTurn();
                StepUntil(() => other.IsPlayerTurn && !active.IsPlayerTurn);
            }
            Assert.Equal((turn + 2) / 2, (int)first.PlayerTurnCount);
            Assert.Equal((turn + 1) / 2, (int)second.PlayerTurnCount);

            // The node kept what it relayed, in order, for watching and replays.
            var relayed = _server.Realtime.Relayed((string)a.BattleId).Select(m => LitJson.JsonMapper.ToObject(m)["uri"].ToString()).ToList();
            Assert.Equal(turn, relayed.Count(u => u == "TurnEnd"));
            Assert.Equal(plays[first] + plays[second], relayed.Count(u => u == "PlayActions"));

            // The finish keeps the battle for the replay list; its detail gives it back to play:
            // the sides, who went first, the decks and what was relayed, as a watch answer.
            a.FinishAndAskReplay();
            StepUntil(() => a.ReplayOpponentViewerId != 0);
            Assert.Equal(b.ViewerId, a.ReplayOpponentViewerId);
            Assert.Equal(first.ViewerId, a.ReplayFirstTurn);
            Assert.Equal(a.DeckCount, a.ReplayDeckCount);
            Assert.Equal(relayed.Count, a.ReplayPlayCount);
        }

        [Fact]
        public void BothMulligansGoAcrossAndTheServersFirstPlayerStarts()
        {
            dynamic a = NewClient("a"), b = NewClient("b");
            a.Login();
            b.Login();
            StepUntil(() => a.IsLoggedIn && b.IsLoggedIn);
            a.StartMatching(1100, true);
            StepUntil(() => a.MatchingState == 3003);
            b.StartMatching(1101, true);
            StepUntil(() => a.IsBattleStarted && b.IsBattleStarted);

            // The battle screen's mulligan decide (BattleManagerBase.MulliganSubmit) in the mulligan
            // phase of a network battle: each side's submit reaches the other, and the mulligan ends on both.
            StepUntil(() => a.IsInMulligan && b.IsInMulligan);
            a.SubmitMulligan();
            b.SubmitMulligan();
            StepUntil(() => a.CurrentTurn == 1 && b.CurrentTurn == 1);
            Assert.NotEqual((bool)a.IsPlayerTurn, (bool)b.IsPlayerTurn);
            Assert.Equal((bool)a.IsFirst, (bool)a.IsPlayerTurn);
        }

        [Fact]
        public void TwoPickDraftsMatchIntoABattleWithTheDraftedDecks()
        {
            dynamic a = NewClient("a"), b = NewClient("b");
            a.Login();
            b.Login();
            StepUntil(() => a.IsLoggedIn && b.IsLoggedIn);
            // Each drafts in the arena (the draft's own screens are tested in ArenaTests), then asks to match with it.
            var drafts = new Dictionary<int, (int Class, int Entry, List<int> Cards)>();
            foreach (int viewerId in new[] { (int)a.ViewerId, (int)b.ViewerId })
            {
                var user = _server.GetUser(viewerId);
                Func<string, string, LitJson.JsonData> call = (path, body) => LitJson.JsonMapper.ToObject(_server.Handle(path, body, user.Udid, viewerId.ToString()))["data"];
                int classId = call("arena_two_pick/entry", "{}")["candidate_class_ids"][0].ToInt();
                var picks = call("arena_two_pick/class_choose", "{\"class_id\":" + classId + "}");
                while (!picks["deck_info"]["is_select_completed"].ToBoolean())
                    picks = call("arena_two_pick/card_choose", "{\"selected_id\":" + picks["candidate_card_list"][0]["id"] + "}");
                var ids = picks["deck_info"]["card_ids"];
                drafts[viewerId] = (classId, picks["deck_info"]["entry_id"].ToInt(), Enumerable.Range(0, ids.Count).Select(i => ids[i].ToInt()).ToList());
            }
            a.StartMatching(drafts[(int)a.ViewerId].Entry, false, true);
            StepUntil(() => a.MatchingState == 3003);
            b.StartMatching(drafts[(int)b.ViewerId].Entry, false, true);
            StepUntil(() => a.IsBattleStarted && b.IsBattleStarted);

            // The node hands each battle the two drafts: both classes and the 30 drafted cards on each side.
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                Assert.Equal(drafts[(int)self.ViewerId].Class, (int)self.PlayerClan);
                Assert.Equal(drafts[(int)other.ViewerId].Class, (int)self.EnemyClan);
                Assert.Equal(drafts[(int)self.ViewerId].Cards.OrderBy(id => id), ((List<int>)self.PlayerCardIds).OrderBy(id => id));
            }
        }

        [Fact]
        public void ARoomIsMadeASecondClientEntersAndAChatStampReachesTheOther()
        {
            dynamic owner = NewClient("owner"), guest = NewClient("guest");
            owner.Login();
            guest.Login();
            StepUntil(() => owner.IsLoggedIn && guest.IsLoggedIn);

            // The owner makes a room as the home screen's room menu does; the guest enters it by its id.
            owner.JoinRoom(null);
            StepUntil(() => owner.RoomResult != "IDLE" && owner.IsRoomConnected);
            Assert.Equal("SUCCESS", (string)owner.RoomResult);
            string roomId = owner.RoomId;
            Assert.False(string.IsNullOrEmpty(roomId));
            guest.JoinRoom(roomId);
            StepUntil(() => guest.RoomResult != "IDLE" && guest.IsRoomConnected);
            Assert.Equal("SUCCESS", (string)guest.RoomResult);

            // Each sees the other seated.
            StepUntil(() => owner.OpponentViewerId == guest.ViewerId && guest.OpponentViewerId == owner.ViewerId);

            // A chat stamp of one reaches the other as the opponent's.
            guest.SendStamp(3);
            StepUntil(() => owner.OpponentStamp == 3);
            owner.SendStamp(5);
            StepUntil(() => guest.OpponentStamp == 5);
        }

        [Fact]
        public void AGuestEntersARoomByTheIdTypedOnTheKeypad_AndAWrongIdIsRefused()
        {
            dynamic owner = NewClient("owner"), guest = NewClient("guest");
            owner.Login();
            guest.Login();
            StepUntil(() => owner.IsLoggedIn && guest.IsLoggedIn);
            owner.JoinRoom(null);
            StepUntil(() => owner.RoomResult != "IDLE" && owner.IsRoomConnected);

            // No such room: the server refuses it with its room-not-found result code, so the entry ends in error.
            guest.EnterRoomByKeypad("99999");
            StepUntil(() => guest.RoomResult != "IDLE");
            Assert.Equal("ERROR", (string)guest.RoomResult);

            // The owner's room id typed digit by digit on the keypad's keys enters it.
            guest.EnterRoomByKeypad((string)owner.RoomId);
            StepUntil(() => guest.RoomResult == "SUCCESS" && guest.IsRoomConnected);
            StepUntil(() => owner.OpponentViewerId == guest.ViewerId && guest.OpponentViewerId == owner.ViewerId);
        }
    }

    /// <summary>
    /// One client of the program, run in its own load context: the account (Certification), the
    /// matching task, the realtime agent, and the network battle that the program builds after
    /// the server's BattleStart.
    /// </summary>
    public class OnlineClient
    {
        private readonly NetworkManager _manager;
        private RealTimeNetworkBattleAgent _agent;
        private NetworkBattleManagerBase _battle;

        public bool IsLoggedIn { get; private set; }
        public int MatchingState { get; private set; }
        public string BattleId { get; private set; }
        public bool IsBattleStarted { get { return _battle != null; } }

        public OnlineClient(string dataDir, string resourcesDir)
        {
            PlayerLoopRunner.Reset();
            Application.DataRoot = dataDir;
            Resources.ResourcesRoot = resourcesDir;
            // The sub UI container's prefab holds its camera, the turn-based manager's prefab the
            // realtime agent (the stand-in's prefabs are blank).
            Resources.PlaceholderFactory = (path, type) =>
            {
                if (path.EndsWith("_TurnBaseManager") && type == typeof(GameObject))
                    return Resources.Load<RealTimeNetworkBattleAgent>(path).gameObject;
                if (!path.EndsWith("_SubUIContainer") || type != typeof(GameObject))
                    return null;
                var container = new GameObject("_SubUIContainer");
                new GameObject("Camera").AddComponent<Camera>().transform.parent = container.transform;
                container.SetActive(false);
                return container;
            };
            var boot = new GameObject("Boot");
            Toolbox.DeviceManager = boot.AddComponent<DeviceManager>();
            _manager = boot.AddComponent<NetworkManager>();
            boot.AddComponent<TaskManager>();
            Certification.InitializeFileds();
            PlayerPrefs.DeleteAll();
            _manager.Certification();
            GameMgr.CreateIns();
            GameMgr.GetIns().CreateMgrIns(new GameObject("_Game"));
            // The sound players, as the set-up makes them (the keypad's keys sound).
            Toolbox.AudioManager = boot.AddComponent<AudioManager>();
            GameMgr.GetIns().GetSoundMgr().SetCueInfo();
            Global.IS_LOAD_ALLDONE = true;
            Wizard.Battle.Card.CardBasePrm.LoadMaster();
        }

        public void Step()
        {
            PlayerLoopRunner.Step();
            if (_battle != null)
                _battle.Update(Time.deltaTime);
        }

        public int ViewerId { get { return Certification.ViewerId; } }

        public void Login()
        {
            var certification = _manager._certification;
            _manager.StartCoroutine(certification.Login());
            _manager.StartCoroutine(Wait(() => certification.IsLoginDone, () => IsLoggedIn = certification.LoginResultCode == 1));
        }

        private static System.Collections.IEnumerator Wait(Func<bool> done, Action then)
        {
            while (!done())
                yield return null;
            then();
        }

        /// <summary>
        /// Asks the server to match (do_matching) until it pairs this player, then joins the
        /// battle on the realtime node: InitNetwork, InitBattle, Loaded once matched.
        /// </summary>
        private bool _withPhases;

        public void StartMatching(int deckNo, bool withPhases = false, bool twoPick = false)
        {
            _withPhases = withPhases;
            Data.CurrentFormat = twoPick ? Format.TwoPick : Format.Rotation;
            GameMgr.GetIns().GetDataMgr().m_BattleType = twoPick ? DataMgr.BattleType.TwoPick : DataMgr.BattleType.FreeBattle;
            _manager.StartCoroutine(Matching(deckNo, twoPick));
        }

        private System.Collections.IEnumerator Matching(int deckNo, bool twoPick)
        {
            int needInit = 1;
            while (MatchingState != (int)global::Matching.DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED)
            {
                DoMatchingBase task = twoPick ? new Wizard.Scripts.Network.Task.Arena.TwoPick.TwoPickDoMatchingTask() : new FreeBattleDoMatchingTask();
                task.SetParameter(deckNo, needInit, needInit == 1 ? 1 : 2);
                needInit = 0;
                bool done = false;
                yield return _manager.Connect(task, r => done = true, r => done = true, c => done = true);
                MatchingState = Data.DoMatchingDetail.data.matchingState;
                if (MatchingState != (int)global::Matching.DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED)
                    yield return new WaitForSeconds(0.2f);
            }
            BattleId = Data.DoMatchingDetail.data.battleId;

            // The turn-based manager's prefab carries the agent; the stand-in's prefabs are blank.
            _agent = new GameObject("_TurnBaseManager").AddComponent<RealTimeNetworkBattleAgent>();
            _agent.OnMatchingReceiveUri += OnMatchingReceive;
            _agent.Connect(ViewerId, BattleId, null, null);
            while (!_agent.IsOpen())
                yield return null;
            _agent.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.InitNetwork, new Dictionary<string, object>(), null, false, -1, false, false);
            while (!_agent.IsInitNetworkSuccess())
                yield return null;
            _agent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.Connect);
            _agent.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.InitBattle);
            _agent.StartGungnir();
        }

        private void OnMatchingReceive(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> data)
        {
            switch (uri)
            {
                case NetworkBattleDefine.NetworkBattleURI.Matched:
                    _agent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.StartLoad);
                    _agent.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.Loaded);
                    break;
                case NetworkBattleDefine.NetworkBattleURI.BattleStart:
                    _agent.SetNetworkInfo(data, ref uri);
                    _agent.SetCurrentMatchingStatus(RealTimeNetworkAgent.MatchingStatus.Prepared);
                    StartBattle();
                    break;
            }
        }

        /// <summary>The battle as the program builds it once the server has started it.</summary>
        private void StartBattle()
        {
            var game = GameMgr.GetIns();
            game.IsNetworkBattle = true;
            game.CreateBattleMgr();
            var battle = (NetworkBattleManagerBase)BattleManagerBase.GetIns();
            var info = game.GetNetworkUserInfoData();
            Func<List<CardDataModel>, List<Wizard.Battle.Card.CardBasePrm>> cards = deck =>
                deck.Select(c => Wizard.Battle.Card.CardBasePrm.GetFromMaster(c.CardId)).ToList();
            battle.SetupBattle((Wizard.Battle.Card.CardBasePrm.ClanType)info.GetSelfClassId(), cards(info.GetSelfDeck()),
                (Wizard.Battle.Card.CardBasePrm.ClanType)info.GetOpponentClassId(), cards(info.GetOpponentDeck()), info.TurnState == 0);
            _agent.SetNetworkBattleMgr(battle);
            if (_withPhases)
                battle.StartPhases();
            else
                battle.StartBattle();
            _battle = battle;
        }

        public int ReplayOpponentViewerId { get; private set; }
        public int ReplayFirstTurn { get; private set; }
        public int ReplayDeckCount { get; private set; }
        public int ReplayPlayCount { get; private set; }
        public int DeckCount { get { return GameMgr.GetIns().GetNetworkUserInfoData().GetSelfDeck().Count; } }

        /// <summary>Reports the battle won (free battle finish), then asks for its replay detail.</summary>
        public void FinishAndAskReplay()
        {
            _manager.StartCoroutine(FinishThenReplay());
        }

        private System.Collections.IEnumerator FinishThenReplay()
        {
            var finish = new FreeBattleFinishTask();
            finish.SettingFinishBattleParameter(GameMgr.GetIns().GetNetworkUserInfoData().GetSelfClassId(), 1, 0, 0, 1, 0);
            yield return _manager.Connect(finish, r => { });
            var detail = new ReplayDetailTask();
            detail.SetParameter(ViewerId, long.Parse(BattleId));
            yield return _manager.Connect(detail, r => { });
            var info = Data.ReplayBattleInfo;
            ReplayFirstTurn = info.first_turn;
            ReplayDeckCount = info.deck.Count;
            ReplayPlayCount = info.play_list.TryGetValue("playlist", out object list) ? ((List<object>)list).Count : -1;
            ReplayOpponentViewerId = info.opponent_viewer_id;
        }

        public string State
        {
            get
            {
                if (_room != null)
                    return "room " + _room.ConnectRoomResultType + " id " + _room.RoomID + " agent " + (ToolboxGame.RealTimeNetworkAgent != null ? ToolboxGame.RealTimeNetworkAgent.IsOpen() + "/" + ToolboxGame.RealTimeNetworkAgent.IsInitNetworkSuccess() + "/" + ToolboxGame.RealTimeNetworkAgent.CurrentMatchingStatus : "none")
                        + " oppo " + _room.OppoCtrl?.Target?.ViewerId + " connected " + _roomConnected;
                return _agent == null ? "no agent" : "status " + _agent.CurrentMatchingStatus + " stock " + _agent.StockReceiveCount + " emit " + _agent.StockEmitCount
                    + (_battle == null ? "" : " vfxEnd " + _battle.VfxMgr.IsEnd + " echo " + _battle.IsEchoWait() + " turn " + _battle.CurrentTurn + " self " + _battle.BattlePlayer.IsSelfTurn + " recvSeq " + _battle.GetNetworkBattleReceiver().LastAppliedSequence);
            }
        }

        private Wizard.RoomMatch.RoomConnectController _room;
        private bool _roomConnected;

        /// <summary>
        /// Makes a room (roomId null) or enters one, as the home screen's room menu joins it
        /// (MyPageItemBattle.JoinRoomSub): a room connection controller that creates or enters the
        /// room on the server, then on the realtime node.
        /// </summary>
        public void JoinRoom(string roomId)
        {
            if (ToolboxGame.UIManager == null)
                new GameObject("UIManager").AddComponent<UIManager>();
            var load = new LoadTask();
            load.SetParameter();
            _manager.StartCoroutine(JoinRoomAfter(load, roomId));
        }

        private System.Collections.IEnumerator JoinRoomAfter(LoadTask load, string roomId)
        {
            yield return _manager.Connect(load, null, null, null);
            GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.RoomBattle;
            var parameter = new Wizard.BattleParameter(NetworkDefine.ServerBattleType.OpenRoom, Format.Rotation, TwoPickFormat.None, Wizard.RoomMatch.RoomConnectController.BattleRule.Bo1, false);
            _room = new Wizard.RoomMatch.RoomConnectController(new Wizard.RoomMatch.RoomConnectController.InitializeParameter(
                roomId == null ? Wizard.RoomMatch.RoomConnectController.PositionMode.OWNER : Wizard.RoomMatch.RoomConnectController.PositionMode.VISITOR, parameter, roomId));
            _room.OnConnectDone += () => _roomConnected = true;
            yield return _room.StartConnect("");
            // The room screen (RoomBase's set-up, not in the build yet) starts taking the room's messages.
            if (_roomConnected)
                ((Wizard.RoomMatch.PlayerControllerForOpponent)_room.OppoCtrl).StartReceive();
        }

        /// <summary>
        /// Enters a room by its id as the room id dialog takes it (IDInput.StartInputDialog): each
        /// digit's key clicked, then the dialog's decide button.
        /// </summary>
        public void EnterRoomByKeypad(string roomId)
        {
            if (ToolboxGame.UIManager == null)
                new GameObject("UIManager").AddComponent<UIManager>();
            _room = null;
            _roomConnected = false;
            IDInput.StartInputDialog("", 5, id => JoinRoom(id));
            _keypad = UnityEngine.Object.FindObjectsOfType<IDInput>().Last();
            _manager.StartCoroutine(TypeOnKeypad(roomId));
        }

        private IDInput _keypad;

        // The keys are typed once the dialog has set itself up (the keypad disables its decide button first).
        private System.Collections.IEnumerator TypeOnKeypad(string roomId)
        {
            yield return new WaitForSeconds(0.1f);
            foreach (char digit in roomId)
                _keypad.transform.Find(digit.ToString()).gameObject.SendMessage("OnClick");
            _keypad.CurrentDialogBase.transform.Find("button1").gameObject.SendMessage("OnClick");
        }

        public string RoomResult { get { return _room == null ? "IDLE" : _room.ConnectRoomResultType.ToString(); } }
        public bool IsRoomConnected { get { return _roomConnected || (_room != null && _room.ConnectRoomResultType != Wizard.RoomMatch.RoomConnectController.ConnectRoomResult.SUCCESS && _room.ConnectRoomResultType != Wizard.RoomMatch.RoomConnectController.ConnectRoomResult.IDLE); } }
        public string RoomId { get { return _room.RoomID; } }
        public int OpponentStamp { get { return _room.OppoCtrl.Target.LastEmoteId; } }

        public void SendStamp(int id)
        {
            _room.OwnCtrl.Emote(id);
        }

        public bool IsInMulligan { get { return _battle.MulliganMgr != null && _battle.VfxMgr.IsEnd; } }
        public int CurrentTurn { get { return _battle.CurrentTurn; } }

        public void SubmitMulligan()
        {
            _battle.MulliganSubmit();
        }

        public bool IsFirst { get { return _battle.IsFirst; } }
        public int PlayerClan { get { return (int)_battle.BattlePlayer.Class.Clan; } }
        public int EnemyClan { get { return (int)_battle.BattleEnemy.Class.Clan; } }
        public List<int> PlayerCardIds { get { return _battle.BattlePlayer.DeckCardList.Concat(_battle.BattlePlayer.HandCardList).Select(c => c.CardId).ToList(); } }
        public int OpponentViewerId { get { return _room != null ? _room.OppoCtrl.Target.ViewerId : GameMgr.GetIns().GetNetworkUserInfoData().GetOpponentUserID(); } }
        public bool IsPlayerTurn { get { return _battle.BattlePlayer.IsSelfTurn; } }
        public int PlayerTurnCount { get { return _battle.BattlePlayer.Turn; } }
        public List<int> PlayerInPlayIds { get { return _battle.BattlePlayer.InPlayCards.Select(c => c.CardId).ToList(); } }
        public List<int> EnemyInPlayIds { get { return _battle.BattleEnemy.InPlayCards.Select(c => c.CardId).ToList(); } }

        /// <summary>Plays the first follower in hand the play points allow, as the player would; its card id (0: none).</summary>
        public int PlayFirstPlayableCard()
        {
            var player = _battle.BattlePlayer;
            var card = player.HandCardList.FirstOrDefault(c => c.IsUnit && c.Cost <= player.Pp);
            if (card == null)
                return 0;
            _battle.VfxMgr.RegisterSequentialVfx(_battle.OperateMgr.PlayCard(card, true));
            return card.CardId;
        }

        public void EndTurn()
        {
            _battle.VfxMgr.RegisterSequentialVfx(_battle.OperateMgr.PlayerTurnEnd());
        }
    }
}
