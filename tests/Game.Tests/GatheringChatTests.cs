using System;
using System.Diagnostics;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A gathering's chat page, open in the player loop, hears of the gathering's events from its log as it polls.
    /// </summary>
    [Collection("PlayerPrefs")]
    public class GatheringChatTests : IDisposable
    {
        private readonly GameServer.Server _server = new GameServer.Server();
        private readonly string _oldUrl = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);

        public GatheringChatTests()
        {
            _server.Start(GameServer.Server.FreePort());
            _server.Realtime = new GameServer.RealtimeServer();
            _server.Realtime.UseUsersOf(_server);
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _server.BaseUrl);
            PlayerLoopRunner.Reset();
            PlayerPrefs.DeleteAll();
            string dir = AppContext.BaseDirectory;
            while (!System.IO.Directory.Exists(System.IO.Path.Combine(dir, "src", "Resources")))
            {
                dir = System.IO.Path.GetDirectoryName(dir);
            }
            Resources.ResourcesRoot = System.IO.Path.Combine(dir, "src", "Resources");
            Certification.InitializeFileds();
            BootSystem boot = new GameObject("BootSystem").AddComponent<BootSystem>();
            RunFramesUntil(() => boot.IsBootFinished);
            NetworkManager manager = Toolbox.NetworkManager;
            manager.Certification();
            manager.StartCoroutine(manager._certification.Login());
            RunFramesUntil(() => manager._certification.IsLoginDone);
        }

        public void Dispose()
        {
            PlayerLoopRunner.Reset();
            Resources.ResourcesRoot = null;
            Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, _oldUrl);
            _server.Stop();
        }

        private static void RunFramesUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 15000)
            {
                PlayerLoopRunner.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(done(), "timed out");
        }

        //! Whether an active label of the screen shows the text.
        private static bool Shown(string text)
        {
            return UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.text == text && l.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheMastersOpenChat_ShowsAMembersJoin_AndTheBattlesBeginTellsThePage()
        {
            // This player makes a free battle gathering whose battles begin in a few seconds, and opens its page (the chat).
            long begin = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 6;
            string made = _server.Handle("gathering/create", "{\"join_member_limit\":4,\"is_master_joined\":1,\"gathering_type\":1,\"battle_type\":1,\"deck_format\":1,\"watch_type\":1,\"battle_hours\":1,\"battle_begin_timestamp\":" + begin + "}", "", Certification.ViewerId.ToString());
            string id = LitJson.JsonMapper.ToObject(made)["data"]["gathering"]["id"].ToString();
            UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering);
            RunFramesUntil(() => Shown("Gathering_Chat_0003"));
            Assert.False(Shown("Gathering_Chat_0004"));

            // Another user joins: the open chat shows it as it polls, with no reopening.
            string other = LitJson.JsonMapper.ToObject(_server.Handle("tool/signup", "{}", "member-udid", "0"))["data_headers"]["viewer_id"].ToString();
            _server.Handle("gathering/join", "{\"gathering_id\":\"" + id + "\"}", "member-udid", other);
            RunFramesUntil(() => Shown("Gathering_Chat_0004"));

            // The battles begin: the page tells of it (the program's dialog back to the gathering menu).
            RunFramesUntil(() => Shown("Gathering_Chat_0009"));
        }
    }
}
