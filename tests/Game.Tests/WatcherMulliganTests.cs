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
    /// A watched room battle with three clients of the program in one process (each in its own
    /// load context, as in OnlineTests): a watcher decides nothing in the players' mulligan.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class WatcherMulliganTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
        private readonly string _dataDir = Path.Combine(Path.GetTempPath(), "watcher-mulligan-tests-" + Guid.NewGuid().ToString("N"));
        private readonly List<dynamic> _clients = new List<dynamic>();

        public WatcherMulliganTests()
        {
            int port = GameServer.Server.FreePort();
            _server.Realtime = new GameServer.RealtimeServer();
            _server.Realtime.UseUsersOf(_server);
            _server.Realtime.Start(port + 1);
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
            var dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "src", "Resources", "Master")))
                dir = Path.GetDirectoryName(dir);
            var type = new ClientContext(name).LoadFromAssemblyPath(typeof(OnlineClient).Assembly.Location).GetType(typeof(OnlineClient).FullName);
            dynamic client = Activator.CreateInstance(type, Path.Combine(_dataDir, name), Path.Combine(dir, "src", "Resources"), false);
            _clients.Add(client);
            return client;
        }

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
        public void AWatchersBattleScreenShowsNoMulliganDecideButtonWhileThePlayersChoose()
        {
            dynamic owner = NewClient("owner"), guest = NewClient("guest"), watcher = NewClient("watcher");
            foreach (var c in new[] { owner, guest, watcher }) c.Login();
            StepUntil(() => owner.IsLoggedIn && guest.IsLoggedIn && watcher.IsLoggedIn);
            owner.JoinRoom(null);
            StepUntil(() => owner.IsInRoom);
            watcher.JoinRoom((string)owner.RoomId, true);
            StepUntil(() => watcher.IsInRoom);
            guest.JoinRoom((string)owner.RoomId);
            StepUntil(() => guest.IsInRoom && owner.OpponentViewerId == guest.ViewerId);
            foreach (var seat in new[] { owner, guest })
            {
                seat.Click("_deckSelectButton");
                StepUntil(() => seat.Has("_deckTableGrids1/_deckFrameOriginal", 3));
                seat.ClickDeck("starter_forest");
                StepUntil(() => seat.Has("DeckDecision(Clone)"));
                seat.Click("DialogPrefab(Clone)/button1");
                StepUntil(() => seat.Has("_deckUIRoot/_prefabDeckUI"));
                seat.Click("m_btnReady");
            }
            // Both players in their mulligan, undecided; the watcher's battle screen open.
            StepUntil(() => owner.IsBattleStarted && guest.IsBattleStarted && owner.IsInMulligan && guest.IsInMulligan && watcher.Has("BattleSubUI"));
            Assert.True(owner.Has("MulliganDecideButton"));
            Assert.False(watcher.Has("MulliganDecideButton"));
        }
    }
}
