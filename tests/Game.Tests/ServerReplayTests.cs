using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Cute;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A battle replayed from the server's record (replay/detail), paused and stepped: two clients of the
    /// program in one process (each in its own load context, as in OnlineTests) play it on the server stand-in.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class ServerReplayTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly string _dataDir = Path.Combine(Path.GetTempPath(), "server-replay-tests-" + Guid.NewGuid().ToString("N"));
        private readonly List<dynamic> _clients = new List<dynamic>();

        public ServerReplayTests()
        {
            int port = GameServer.Server.FreePort();
            _server.Realtime = new GameServer.RealtimeServer();
            // The realtime server shares the HTTP server's users, so a viewer id from login is
            // known to both.
            _server.Realtime.UseUsersOf(_server);
            _server.Realtime.Start(port + 1);
            _server.Start(port);
            // Users created after this begin at TUTORIAL_DONE_STEP; it is set before either client
            // logs in.
            _server.NewUserTutorialStep = GameServer.Server.TUTORIAL_DONE_STEP;
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            _server.Stop();
            _server.Realtime.Stop();
            // The folder is absent when no client wrote to it; IOException on delete is ignored.
            try { Directory.Delete(_dataDir, true); } catch (IOException) { }
        }

        private sealed class ClientContext : AssemblyLoadContext
        {
            /// <summary>
            /// These assemblies get a fresh copy in each context; any other name returns null from
            /// Load and resolves from the default context, shared by both clients.
            /// </summary>
            private static readonly string[] Own = { "Game", "Stubs", "Game.Tests", "LitJson", "MessagePack" };

            public ClientContext(string name) : base(name) { }

            protected override Assembly Load(AssemblyName name)
            {
                return Own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
            }
        }

        private dynamic NewClient(string name)
        {
            string resources = AppContext.BaseDirectory;
            // Walks up from the test output folder until a parent holds src/Resources/Master, the
            // resources root passed to each client.
            while (!Directory.Exists(Path.Combine(resources, "src", "Resources", "Master")))
                resources = Path.GetDirectoryName(resources);
            // The type is taken from the new context's copy of the assembly, which is a different
            // type from this file's OnlineClient, hence the dynamic result.
            var type = new ClientContext(name).LoadFromAssemblyPath(typeof(OnlineClient).Assembly.Location).GetType(typeof(OnlineClient).FullName);
            dynamic client = Activator.CreateInstance(type, Path.Combine(_dataDir, name), Path.Combine(resources, "src", "Resources"), false);
            _clients.Add(client);
            return client;
        }

        private void StepUntil(Func<bool> done)
        {
            // One round steps each client once, in creation order, then sleeps 1 ms so the
            // servers' threads can answer.
            for (int step = 0; !done() && step < 20000; step++)
            {
                foreach (var c in _clients)
                    c.Step();
                System.Threading.Thread.Sleep(1);
            }
            // On timeout the message lists every client's State, joined by " | ".
            Assert.True(done(), "timed out: " + string.Join(" | ", _clients.Select(c => (string)c.State)));
        }

        /// <summary>Two players of 40 Goblins (cost 1) each play a Goblin in their first turn, then the first retires: the first.</summary>
        private dynamic PlayGoblinsThenRetire()
        {
            dynamic a = NewClient("a"), b = NewClient("b");
            a.Login();
            b.Login();
            StepUntil(() => a.IsLoggedIn && b.IsLoggedIn);
            // Both decks are replaced on the server after login and before matching: 40 copies of
            // card 100011010 in class 1.
            foreach (var c in new[] { a, b })
                _server.GetUser((int)c.ViewerId).Decks[1] = new System.Text.Json.Nodes.JsonObject { ["deck_no"] = 1, ["class_id"] = 1, ["sleeve_id"] = 0,
                    ["card_id_array"] = new System.Text.Json.Nodes.JsonArray(Enumerable.Repeat(100011010, 40).Select(id => (System.Text.Json.Nodes.JsonNode)id).ToArray()) };
            a.StartMatching(1, 1);
            // a waits in matching until its state reads 3003 before b starts, so the two are
            // paired with each other.
            StepUntil(() => a.MatchingState == 3003);
            b.StartMatching(1, 1);
            StepUntil(() => a.IsBattleStarted && b.IsBattleStarted);
            StepUntil(() => a.IsInMulligan && b.IsInMulligan);
            a.SubmitMulligan();
            b.SubmitMulligan();
            StepUntil(() => a.CurrentTurn == 1 && b.CurrentTurn == 1);
            dynamic first = a.IsFirst ? a : b, second = a.IsFirst ? b : a;
            // First, then second: each plays its first playable card, which must be the Goblin,
            // waits until its own board equals the other's view of its enemy board, and ends its
            // turn.
            foreach (var (side, other) in new[] { (first, second), (second, first) })
            {
                StepUntil(() => side.IsPlayerTurn);
                Assert.Equal(100011010, (int)side.PlayFirstPlayableCard());
                StepUntil(() => side.PlayerBoard == other.EnemyBoard);
                side.EndTurn();
            }
            StepUntil(() => first.IsPlayerTurn);
            first.RetireFromMenu();
            // Retiring ends the battle; both must report the finish before the record is read, and
            // the retiring player's replay result is LOSE.
            StepUntil(() => a.IsFinishReported && b.IsFinishReported);
            return first;
        }

        /// <summary>
        /// Each plays a Goblin (cost 1) in its first turn, then the first retires. Its replay from the server's
        /// record, paused (BtnStopReplay), moves by BtnReplayForward alone, a recorded play at a step; played again
        /// and skipped (BtnSkipReplay), it runs to the recorded retire and leaves.
        /// </summary>
        [Fact]
        public void TheServersRecordPausedStepsForwardPlayByPlayThenSkipsToItsEnd()
        {
            dynamic first = PlayGoblinsThenRetire();
            first.OpenReplayList();
            StepUntil(() => first.ReplayRowCount == 1);
            // With device copies forgotten, the replay has to come from the server's record.
            first.ForgetDeviceReplays();
            first.PressReplay();
            StepUntil(() => first.ReplayDealt);
            first.Click("BtnStopReplay");
            int frames = 0;
            // The frame counter carries across both boards, so BtnReplayForward is clicked every
            // 100 rounds; the first board shows the first player's Goblin alone, the second both
            // Goblins.
            foreach (string board in new[] { "Card_P_100011010 | ", "Card_P_100011010 | Card_E_100011010" })
                StepUntil(() =>
                {
                    if (++frames % 100 == 0)
                        first.Click("BtnReplayForward");
                    // ReplayLeft must stay false, so reaching a board by leaving the replay does
                    // not count.
                    return !(bool)first.ReplayLeft && (string)first.ReplayBoard == board;
                });
            first.Click("BtnStopReplay");
            first.Click("BtnSkipReplay");
            StepUntil(() => first.ReplayLeft);
            Assert.Equal("LOSE", (string)first.ReplayResult);
            Assert.Empty(first.Exceptions);
        }

        /// <summary>A battle of Goblins, its players' decks then changed to Forest Wardens: its replay from the server's record deals and plays the Goblins.</summary>
        [Fact]
        public void TheServersRecordReplaysTheBattlesOwnDecksAfterADeckChange()
        {
            dynamic first = PlayGoblinsThenRetire();
            // Changing the decks to 100111010 after the battle checks that the replay deals from
            // the record: both boards still hold 100011010.
            foreach (var c in _clients)
                _server.GetUser((int)c.ViewerId).Decks[1]["card_id_array"] = new System.Text.Json.Nodes.JsonArray(Enumerable.Repeat(100111010, 40).Select(id => (System.Text.Json.Nodes.JsonNode)id).ToArray());
            first.OpenReplayList();
            StepUntil(() => first.ReplayRowCount == 1);
            first.ForgetDeviceReplays();
            first.PressReplay();
            StepUntil(() => first.ReplayLeft);
            Assert.Equal("Card_P_100011010 | Card_E_100011010", (string)first.ReplayBoard);
            Assert.Equal("LOSE", (string)first.ReplayResult);
            Assert.Empty(first.Exceptions);
        }
    }
}
